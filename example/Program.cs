// The start: does the portal's part (fills an adapter's generic web service, registers it and the adapter
// with a session token), then runs each job of PPRWServiceEngine and prints what it returns.
using System;
using java.lang;
using com.quavanex.catjsystem;
using com.quavanex.catjsystem.catjsyreplica;
using com.quavanex.catjwsinfra;
using com.quavanex.pprgenericws;
using com.quavanex.PPRNBbase.interfaces;
using com.quavanex.PPRNBbase.uid;
using com.quavanex.PPRNBregistry.services.register;
using com.quavanex.PPRNPEWS.utils;
using com.quavanex.PPRNPEWS.wscontroler;

public class Program
{
	public static void Main()
	{
		// Packages must be added before classes, because addClass looks up its package by name or
		// by id and takes the package identifier from it.
		PPRGenericServer server = new PPRGenericServer();
		server.addPackage("Mechanical", "PKG-1", "Mechanical parts");
		// Here the package is found by its id "PKG-1". The next line finds the same package by its
		// name "Mechanical" and gives the class a null id.
		server.addClass("PKG-1", "Part", "CLS-PART", new string[]{"Name", "Weight"});
		server.addClass("Mechanical", "Document", null, new string[]{"Name", "URL"});
		// A mask names the attributes getObjects copies into each returned instance, so with
		// "Summary" a part comes back with both Name and Weight.
		server.addMask("Summary", new string[]{"Name", "Weight"});
		foreach (string[] part in new string[][]{new string[]{"P1", "Engine", "120"}, new string[]{"P2", "Piston", "3"}, new string[]{"P3", "Ring", "0.1"}})
		{
			Instance instance = server.addObject(part[0], "Part");
			instance.setValue("Name", part[1]);
			instance.setValue("Weight", part[2]);
		}
		Instance drawing = server.addObject("D1", "Document");
		drawing.setValue("Name", "Engine drawing");
		// "Datas" is not among Document's attributes, but Instance keeps any key, and
		// getDocumentStream1 reads exactly this one.
		drawing.setValue("Datas", StringImpl.getBytes("%PDF-1.4 engine drawing"));
		drawing.setValue("URL", "file:///plm/documents/engine.pdf");
		// With the chain P1 to P2 to P3, expandObject from P1 returns P2 at one level and both P2
		// and P3 at two.
		server.addLink("P1", "Composition", "P2");
		server.addLink("P2", "Composition", "P3");
		
		// The name registered here must equal the service given to registerAdapter. The token must
		// come from login on this same server, or every checked call throws CATServiceException.
		CATServiceManager.getInstance().registerService("PLMGenericService", server);
		CATSession session = new CATSession();
		WSRegisterManager.getRegisterManager(session).registerAdapter("PLM", "PLMGenericService", server.login("designer"));
		PPRWServiceEngine engine = new PPRWServiceEngine();
		
		PPRNLSStringArrayIF environments = engine.getEnvironmentList(session, "PLM");
		Console.WriteLine("getEnvironmentList: " + string.Join(", ", environments.getValues()) + " (" + string.Join(", ", environments.getNLSValues()) + ")");
		Console.WriteLine("getDomain: " + string.Join(", ", engine.getDomain(session, "PLM")));
		// The first environment value is passed on as the package for getTypeList. The tests
		// expect package ids as values, so this is "PKG-1".
		PPRNLSStringArrayIF types = engine.getTypeList(session, "PLM", environments.getValues()[0]);
		Console.WriteLine("getTypeList: " + string.Join(", ", types.getValues()) + " (" + string.Join(", ", types.getNLSValues()) + ")");
		// getTypes takes the package name, not the environment value used just above.
		Console.WriteLine("getTypes: " + string.Join(", ", engine.getTypes(session, "PLM", "Mechanical")));
		
		ReplicaHolder holder = new ReplicaHolder();
		engine.getAttributesDefinition(session, "PLM", "PKG-1", "Part", null, holder);
		print("getAttributesDefinition", WSDatasConvertor.convertFrom(holder, null));
		PortalUID partUID = new PortalUID("PLM", "Part", "P1");
		// Each call gets a new ReplicaHolder, so what is printed is never the replica left by the
		// call before.
		engine.getObjectProperties(session, partUID, "Summary", holder = new ReplicaHolder());
		print("getObjectProperties", WSDatasConvertor.convertFrom(holder, null));
		print("getObjectProperties (result set)", engine.getObjectProperties(session, partUID, "Summary"));
		engine.getObjectsProperties(session, new PortalUID[]{partUID, new PortalUID("PLM", "Part", "P3")}, "Summary", holder = new ReplicaHolder());
		print("getObjectsProperties", WSDatasConvertor.convertFrom(holder, null));
		// Two levels fill the holder with P2 and P3. The result-set call below asks for one level
		// and gets only P2.
		engine.expandObject(session, partUID, "Composition", null, 0, 2, holder = new ReplicaHolder());
		print("expandObject", WSDatasConvertor.convertFrom(holder, null));
		print("expandObject (result set)", engine.expandObject(session, partUID, "Composition", null, 0, 1));
		
		PortalUID drawingUID = new PortalUID("PLM", "Document", "D1");
		Console.WriteLine("getDocumentStream: " + StringImpl.createString(engine.getDocumentStream(session, drawingUID)));
		Console.WriteLine("getDocumentURL: " + engine.getDocumentURL(session, drawingUID));
		
		// A null adapter logs out every registered adapter, as the tests expect. The next line
		// then shows what getDomain and getDocumentURL return once no token is left.
		engine.executeProcess(session, null, "LogoutSession", null);
		Console.WriteLine("after LogoutSession: getDomain " + engine.getDomain(session, "PLM").Length + " names, getDocumentURL " + (engine.getDocumentURL(session, drawingUID) ?? "null"));
	}
	
	/// <summary>
	/// Prints one line per row. A value the row lacks, such as Weight on an attribute definition,
	/// is concatenated as empty text.
	/// </summary>
	private static void print(string job, WSDatasResultSet rows)
	{
		for (int i = 0; i < rows.size(); i++)
			Console.WriteLine(job + ": " + rows.getType(i) + " " + rows.getValue(i, "Name") + " " + rows.getValue(i, "Weight"));
	}
}
