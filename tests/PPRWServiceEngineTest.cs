/*
 * Checks PPRWServiceEngine against an in-memory PPRGenericServer. Each test gets a fresh server,
 * session and engine from the constructor. The constructor registers the server under a unique
 * service name, logs in and registers adapter "PLM" with that token. It then loads two packages,
 * two classes, one mask, four objects and a chain of Composition links. Results come back either
 * in a ReplicaHolder, read through WSDatasConvertor.convertFrom, or as a WSDatasResultSet, and
 * rows flattens both to "type:Name:Weight" strings so a whole result compares in one assert. The
 * later tests cover failed statuses, service faults while a token is still registered, logouts and
 * an adapter with no registered service.
 */
using System;
using Xunit;
using java.lang;
using com.quavanex.catjsystem;
using com.quavanex.catjsystem.catjsyreplica;
using com.quavanex.catjwsinfra;
using com.quavanex.pprgenericws;
using com.quavanex.PPRNBbase.exception;
using com.quavanex.PPRNBbase.interfaces;
using com.quavanex.PPRNBbase.uid;
using com.quavanex.PPRNBregistry.services.register;
using com.quavanex.PPRNPEWS.utils;
using com.quavanex.PPRNPEWS.wscontroler;

public class PPRWServiceEngineTest
{
	private PPRGenericServer _server = new PPRGenericServer();
	private CATSession _session = new CATSession();
	private SessionToken _token;
	private PPRWServiceEngine _engine = new PPRWServiceEngine();
	private PortalUID _partUID = new PortalUID("PLM", "Part", "P1");
	private PortalUID _drawingUID = new PortalUID("PLM", "Document", "D1");
	
	public PPRWServiceEngineTest()
	{
		// CATServiceManager is one static instance shared by all tests, so a fresh Guid in the
		// name keeps one test's server from replacing another's.
		string service = "PLM-" + Guid.NewGuid();
		CATServiceManager.getInstance().registerService(service, _server);
		_token = _server.login("tester");
		WSRegisterManager.getRegisterManager(_session).registerAdapter("PLM", service, _token);
		_server.addPackage("Mechanical", "PKG-1", "Mechanical parts");
		// This package has no id, so tests expect its name "Tooling" wherever an id would be
		// given.
		_server.addPackage("Tooling", null, "Tools");
		_server.addClass("PKG-1", "Part", "CLS-PART", new string[]{"Name", "Weight"});
		_server.addClass("Mechanical", "Document", null, new string[]{"Name"});
		// The mask holds only Name, so property rows show an empty Weight. expandObject returns
		// the stored instances themselves, so its rows show Weight 5.
		_server.addMask("Summary", new string[]{"Name"});
		addObject("P1", "Part", "Engine");
		addObject("P2", "Part", "Piston");
		addObject("P3", "Part", "Ring");
		Instance drawing = addObject("D1", "Document", "Drawing");
		drawing.setValue("Datas", StringImpl.getBytes("%PDF"));
		drawing.setValue("URL", "file:///plm/D1.pdf");
		_server.addLink("P1", "Composition", "P2");
		// The chain P1, P2, D1, P3 puts a Document at the second level: expanding P1 by two levels
		// reaches P2 and D1, but not P3.
		_server.addLink("P2", "Composition", "D1");
		_server.addLink("D1", "Composition", "P3");
	}
	
	private Instance addObject(string id, string type, string name)
	{
		Instance instance = _server.addObject(id, type);
		instance.setValue("Name", name);
		instance.setValue("Weight", 5);
		return instance;
	}
	
	/// <summary>
	/// Answers OK without filling the holder, so the engine sees a successful call whose holder
	/// still holds null; the test expects an empty type array for it.
	/// </summary>
	private class NoClassesServer : PPRGenericServer
	{
		public override Status getClassesShortDefinition(SessionToken token, PackageIdentifier[] packages, ClassIdentifierArrayHolder classes)
		{
			return new Status("OK");
		}
	}
	
	private static string[] rows(WSDatasResultSet resultSet)
	{
		string[] rows = new string[resultSet.size()];
		for (int i = 0; i < rows.Length; i++)
			rows[i] = resultSet.getType(i) + ":" + resultSet.getValue(i, "Name") + ":" + resultSet.getValue(i, "Weight");
		return rows;
	}
	
	[Fact]
	public void EnvironmentsAreThePackages()
	{
		PPRNLSStringArrayIF environments = _engine.getEnvironmentList(_session, "PLM");
		// Values are package ids, falling back to the name when a package has none. NLS values are
		// the aliases, and getDomain gives the names.
		Assert.Equal(new string[]{"PKG-1", "Tooling"}, environments.getValues());
		Assert.Equal(new string[]{"Mechanical parts", "Tools"}, environments.getNLSValues());
		Assert.Equal(new string[]{"Mechanical", "Tooling"}, _engine.getDomain(_session, "PLM"));
	}
	
	[Fact]
	public void TypesAreThePackageClasses()
	{
		PPRNLSStringArrayIF types = _engine.getTypeList(_session, "PLM", "PKG-1");
		// "Document" appears among the values because that class has no id. Its NLS value is
		// always the class name.
		Assert.Equal(new string[]{"CLS-PART", "Document"}, types.getValues());
		Assert.Equal(new string[]{"Part", "Document"}, types.getNLSValues());
		Assert.Equal(new string[]{"Part", "Document"}, _engine.getTypes(_session, "PLM", "Mechanical"));
		
		NoClassesServer empty = new NoClassesServer();
		string service = "Empty-" + Guid.NewGuid();
		CATServiceManager.getInstance().registerService(service, empty);
		WSRegisterManager.getRegisterManager(_session).registerAdapter("Empty", service, empty.login("tester"));
		Assert.Empty(_engine.getTypes(_session, "Empty", "Mechanical"));
	}
	
	[Fact]
	public void AttributesDefinitionOfAType()
	{
		ReplicaHolder holder = new ReplicaHolder();
		// The type is given by its class id "CLS-PART"; the server matches a class by name or by
		// id.
		_engine.getAttributesDefinition(_session, "PLM", "PKG-1", "CLS-PART", null, holder);
		Assert.Equal(new string[]{"AttributeDefinition:Name:", "AttributeDefinition:Weight:"}, rows(WSDatasConvertor.convertFrom(holder, null)));
	}
	
	[Fact]
	public void ObjectPropertiesByMask()
	{
		ReplicaHolder holder = new ReplicaHolder();
		_engine.getObjectProperties(_session, _partUID, "Summary", holder);
		Assert.Equal(new string[]{"Part:Engine:"}, rows(WSDatasConvertor.convertFrom(holder, null)));
		Assert.Equal(new string[]{"Part:Engine:"}, rows(_engine.getObjectProperties(_session, _partUID, "Summary")));
		// P1 exists, but it is stored as a Part. The test expects no rows when the UID's type
		// (Document) differs from that stored type.
		Assert.Empty(rows(_engine.getObjectProperties(_session, new PortalUID("PLM", "Document", "P1"), "Summary")));
	}
	
	[Fact]
	public void ObjectsPropertiesSkipOtherAdapters()
	{
		ReplicaHolder holder = new ReplicaHolder();
		// The ERP UID is left out of the answer, and the rows keep the order of the other two
		// UIDs.
		_engine.getObjectsProperties(_session, new PortalUID[]{_partUID, new PortalUID("ERP", "Part", "X"), _drawingUID}, "Summary", holder);
		Assert.Equal(new string[]{"Part:Engine:", "Document:Drawing:"}, rows(WSDatasConvertor.convertFrom(holder, null)));
	}
	
	[Fact]
	public void ExpandOverTwoLevels()
	{
		// Two levels give P2, then D1; P3 would need a third level.
		string[] expected = new string[]{"Part:Piston:5", "Document:Drawing:5"};
		ReplicaHolder holder = new ReplicaHolder();
		_engine.expandObject(_session, _partUID, "Composition", null, 0, 2, holder);
		Assert.Equal(expected, rows(WSDatasConvertor.convertFrom(holder, null)));
		Assert.Equal(expected, rows(_engine.expandObject(_session, _partUID, "Composition", null, 0, 2)));
	}
	
	[Fact]
	public void DocumentStreamAndURL()
	{
		Assert.Equal("%PDF", StringImpl.createString(_engine.getDocumentStream(_session, _drawingUID)));
		Assert.Equal("file:///plm/D1.pdf", _engine.getDocumentURL(_session, _drawingUID));
	}
	
	[Fact]
	public void LogoutOneAdapterThenAll()
	{
		WSRegisterManager register = WSRegisterManager.getRegisterManager(_session);
		SessionToken erpToken = _server.login("tester");
		// ERP is registered with the same web service but a second token, so logging out one
		// adapter can be told apart from logging out all of them.
		register.registerAdapter("ERP", register.getWebServiceForAdapter("PLM"), erpToken);
		
		// Only PLM is logged out: its token leaves the register and the server rejects it, while
		// ERP still answers.
		_engine.executeProcess(_session, "PLM", "LogoutSession", null);
		Assert.Null(register.getSessionToken("PLM"));
		Assert.Throws<CATServiceException>(() => _server.getPackagesDefinition(_token, new PackageDefinitionArrayHolder()));
		Assert.Equal(new string[]{"Mechanical", "Tooling"}, _engine.getDomain(_session, "ERP"));
		
		// A null adapter logs out the remaining ERP adapter too, after which getDocumentURL gives
		// null instead of throwing.
		_engine.executeProcess(_session, null, "LogoutSession", null);
		Assert.Null(register.getSessionToken("ERP"));
		Assert.Throws<CATServiceException>(() => _server.getPackagesDefinition(erpToken, new PackageDefinitionArrayHolder()));
		Assert.Null(_engine.getDocumentURL(_session, new PortalUID("ERP", "Document", "D1")));
	}
	
	[Fact]
	public void FailedStatusBecomesCtrlError()
	{
		PortalUID unknown = new PortalUID("PLM", "Part", "X");
		// An unknown mask, an unknown object and an unknown class each give a non-OK Status. The
		// test expects each of them to surface as CATPPRCtrlError, including from the result-set
		// overload.
		Assert.Throws<CATPPRCtrlError>(() => _engine.getObjectProperties(_session, _partUID, "NoMask", new ReplicaHolder()));
		Assert.Throws<CATPPRCtrlError>(() => _engine.getObjectProperties(_session, unknown, "Summary"));
		Assert.Throws<CATPPRCtrlError>(() => _engine.getObjectsProperties(_session, new PortalUID[]{unknown}, "Summary", new ReplicaHolder()));
		Assert.Throws<CATPPRCtrlError>(() => _engine.getAttributesDefinition(_session, "PLM", "PKG-1", "NoClass", null, new ReplicaHolder()));
	}
	
	[Fact]
	public void ServiceFaultWithARegisteredToken()
	{
		// Logging out on the server leaves the token in the register, so each service call throws
		// CATServiceException. Holder and NLS calls are expected to throw CATPPRCtrlError, while
		// getDomain gives an empty array and getTypes and the result-set overload give null.
		_server.logout(_token);
		Assert.Throws<CATPPRCtrlError>(() => _engine.getEnvironmentList(_session, "PLM"));
		Assert.Throws<CATPPRCtrlError>(() => _engine.getTypeList(_session, "PLM", "PKG-1"));
		Assert.Throws<CATPPRCtrlError>(() => _engine.getObjectProperties(_session, _partUID, "Summary", new ReplicaHolder()));
		Assert.Empty(_engine.getDomain(_session, "PLM"));
		Assert.Null(_engine.getTypes(_session, "PLM", "Mechanical"));
		Assert.Null(_engine.getObjectProperties(_session, _partUID, "Summary"));
	}
	
	[Fact]
	public void UnregisteredAdapterReachesNoService()
	{
		// No service is registered for "Unknown". The test expects no exception from any call: the
		// holder stays null, arrays are empty, and the other calls give null.
		PortalUID uid = new PortalUID("Unknown", "Part", "P1");
		ReplicaHolder holder = new ReplicaHolder();
		_engine.expandObject(_session, uid, "Composition", null, 0, 1, holder);
		_engine.getObjectProperties(_session, uid, "Summary", holder);
		Assert.Null(holder.getValue());
		Assert.Empty(_engine.getEnvironmentList(_session, "Unknown").getValues());
		Assert.Empty(_engine.getTypeList(_session, "Unknown", "PKG-1").getValues());
		Assert.Null(_engine.getTypes(_session, "Unknown", "Mechanical"));
		Assert.Null(_engine.getObjectProperties(_session, uid, "Summary"));
		Assert.Null(_engine.expandObject(_session, uid, "Composition", null, 0, 1));
		Assert.Empty(_engine.getDocumentStream(_session, uid));
		Assert.Null(_engine.getDocumentURL(_session, uid));
	}
}
