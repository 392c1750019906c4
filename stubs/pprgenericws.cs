// Stand-in for the adapters' generic web service: its contract (IPPRGenericServices2 and its types),
// and PPRGenericServer, an in-memory replacement for the PLM server behind it that answers from the data given to it.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using java.lang;
using com.quavanex.catjwsinfra;
using com.quavanex.catjwsinfra.catjwsitype;
using com.quavanex.catjsystem.catjsyreplica;

namespace com.quavanex.pprgenericws
{
	public interface IPPRGenericServices2
	{
		Status getObject(SessionToken token, Identifier id, SelectClause select, ReplicaHolder replicaHolder);
		Status getObjects(SessionToken token, Identifier[] ids, SelectClause select, ReplicaHolder replicaHolder);
		Status getPackagesDefinition(SessionToken token, PackageDefinitionArrayHolder packages);
		Status getClassesShortDefinition(SessionToken token, PackageIdentifier[] packages, ClassIdentifierArrayHolder classes);
		Status getAttributesDefinition(SessionToken token, ClassIdentifier classId, ClassIdentifier[] subClasses, ModeClause mode, ReplicaHolder replicaHolder);
		Status expandObject(SessionToken token, Identifier id, string relation, DirEnum direction, SelectExpression select, int levels, ReplicaHolder replicaHolder);
		Status getDocumentStream1(SessionToken token, Identifier id, MimeInfoHolder mimeInfo, ReplicaHolder replicaHolder);
		Status getDocumentURL(SessionToken token, Identifier id, StringHolder url);
		Status logout(SessionToken token);
	}
	
	public class SessionToken
	{
		private string _value;
		
		public SessionToken(string value)
		{
			_value = value;
		}
		
		public override string ToString()
		{
			return _value;
		}
	}
	
	public class Status
	{
		private string _status;
		
		public Status(string status)
		{
			_status = status;
		}
		
		public virtual string getStatus()
		{
			return _status;
		}
	}
	
	public class Identifier
	{
		private sbyte[] _identifier;
		
		public virtual void setIdentifier(sbyte[] identifier)
		{
			_identifier = identifier;
		}
		
		public virtual sbyte[] getIdentifier()
		{
			return _identifier;
		}
	}
	
	public class SelectClause
	{
		private string _clause;
		
		public SelectClause(string clause)
		{
			_clause = clause;
		}
		
		public virtual string getSelectClause()
		{
			return _clause;
		}
	}
	
	public class PackageIdentifier
	{
		private string _name;
		
		private sbyte[] _id;
		
		public PackageIdentifier(string name, sbyte[] id)
		{
			_name = name;
			_id = id;
		}
		
		public virtual string getName()
		{
			return _name;
		}
		
		public virtual sbyte[] getID()
		{
			return _id;
		}
	}
	
	public class PackageDefinition
	{
		private PackageIdentifier _identifier;
		
		private string _alias;
		
		public PackageDefinition(PackageIdentifier identifier, string alias)
		{
			_identifier = identifier;
			_alias = alias;
		}
		
		public virtual PackageIdentifier getIdentifier()
		{
			return _identifier;
		}
		
		public virtual string getAlias()
		{
			return _alias;
		}
	}
	
	public class ClassIdentifier : PackageIdentifier
	{
		private sbyte[] _packageID;
		
		public ClassIdentifier(string name, sbyte[] id, sbyte[] packageID) : base(name, id)
		{
			_packageID = packageID;
		}
		
		public virtual sbyte[] getPackageID()
		{
			return _packageID;
		}
	}
	
	public class PackageDefinitionArrayHolder : Holder<PackageDefinition[]>
	{
	}
	
	public class ClassIdentifierArrayHolder : Holder<ClassIdentifier[]>
	{
	}
	
	public class ModeClause
	{
		public ModeClause(string mode)
		{
		}
	}
	
	public class DirEnum
	{
	}
	
	public class SelectExpression
	{
		public SelectExpression(string expression)
		{
		}
	}
	
	public class MimeInfo
	{
		public MimeInfo(string mimeType)
		{
		}
	}
	
	public class MimeInfoHolder
	{
		public MimeInfoHolder(MimeInfo mimeInfo)
		{
		}
	}
	
	public class PPRGenericServer : IPPRGenericServices2
	{
		private class ClassEntry
		{
			public PackageIdentifier package;
			public ClassIdentifier id;
			public string[] attributes;
		}
		
		private int _logins;
		private HashSet<string> _tokens = new HashSet<string>();
		private List<PackageDefinition> _packages = new List<PackageDefinition>();
		private List<ClassEntry> _classes = new List<ClassEntry>();
		private Dictionary<string, Instance> _objects = new Dictionary<string, Instance>();
		private Dictionary<string, string> _types = new Dictionary<string, string>();
		private List<string[]> _links = new List<string[]>();
		private Dictionary<string, string[]> _masks = new Dictionary<string, string[]>();
		
		public virtual SessionToken login(string user)
		{
			SessionToken token = new SessionToken(user + "#" + (++_logins));
			_tokens.Add(token.ToString());
			return token;
		}
		
		public virtual void addPackage(string name, string id, string alias)
		{
			_packages.Add(new PackageDefinition(new PackageIdentifier(name, bytes(id)), alias));
		}
		
		public virtual void addClass(string package, string name, string id, string[] attributes)
		{
			ClassEntry entry = new ClassEntry();
			entry.package = _packages.Find(p => named(p.getIdentifier(), package)).getIdentifier();
			entry.id = new ClassIdentifier(name, bytes(id), entry.package.getID());
			entry.attributes = attributes;
			_classes.Add(entry);
		}
		
		public virtual Instance addObject(string id, string type)
		{
			_types[id] = type;
			return _objects[id] = new Instance();
		}
		
		public virtual void addLink(string fromId, string relation, string toId)
		{
			_links.Add(new string[]{fromId, relation, toId});
		}
		
		public virtual void addMask(string name, string[] attributes)
		{
			_masks[name] = attributes;
		}
		
		public virtual Status getObject(SessionToken token, Identifier id, SelectClause select, ReplicaHolder replicaHolder)
		{
			return getObjects(token, new Identifier[]{id}, select, replicaHolder);
		}
		
		public virtual Status getObjects(SessionToken token, Identifier[] ids, SelectClause select, ReplicaHolder replicaHolder)
		{
			check(token);
			string mask = Regex.Match(select.getSelectClause(), "<MaskName>(.*)</MaskName>").Groups[1].Value;
			if (!_masks.ContainsKey(mask)) return new Status("getObjects failed: unknown mask " + mask);
			Replica replica = new Replica();
			foreach (Identifier id in ids)
			{
				if (null == id) continue;
				string key = StringImpl.createString(id.getIdentifier());
				if (!_objects.ContainsKey(key)) return new Status("getObjects failed: unknown object " + key);
				Instance instance = new Instance();
				foreach (string attribute in _masks[mask]) instance.setValue(attribute, _objects[key].getValue(attribute));
				add(replica, _types[key], instance);
			}
			replicaHolder.setValue(replica);
			return new Status("OK");
		}
		
		public virtual Status getPackagesDefinition(SessionToken token, PackageDefinitionArrayHolder packages)
		{
			check(token);
			packages.setValue(_packages.ToArray());
			return new Status("OK");
		}
		
		public virtual Status getClassesShortDefinition(SessionToken token, PackageIdentifier[] packages, ClassIdentifierArrayHolder classes)
		{
			check(token);
			List<ClassIdentifier> found = new List<ClassIdentifier>();
			foreach (PackageIdentifier package in packages)
				foreach (ClassEntry entry in _classes)
					if (named(entry.package, package.getName())) found.Add(entry.id);
			classes.setValue(found.ToArray());
			return new Status("OK");
		}
		
		public virtual Status getAttributesDefinition(SessionToken token, ClassIdentifier classId, ClassIdentifier[] subClasses, ModeClause mode, ReplicaHolder replicaHolder)
		{
			check(token);
			ClassEntry entry = _classes.Find(c => named(c.id, classId.getName()));
			if (null == entry) return new Status("getAttributesDefinition failed: unknown class " + classId.getName());
			Replica replica = new Replica();
			foreach (string attribute in entry.attributes)
			{
				Instance definition = new Instance();
				definition.setValue("Name", attribute);
				add(replica, "AttributeDefinition", definition);
			}
			replicaHolder.setValue(replica);
			return new Status("OK");
		}
		
		public virtual Status expandObject(SessionToken token, Identifier id, string relation, DirEnum direction, SelectExpression select, int levels, ReplicaHolder replicaHolder)
		{
			check(token);
			Replica replica = new Replica();
			List<string> level = new List<string>{StringImpl.createString(id.getIdentifier())};
			for (int i = 0; i < levels; i++)
			{
				List<string> next = new List<string>();
				foreach (string[] link in _links)
				{
					if (level.Contains(link[0]) && relation.Equals(link[1]))
					{
						next.Add(link[2]);
						add(replica, _types[link[2]], _objects[link[2]]);
					}
				}
				level = next;
			}
			replicaHolder.setValue(replica);
			return new Status("OK");
		}
		
		public virtual Status getDocumentStream1(SessionToken token, Identifier id, MimeInfoHolder mimeInfo, ReplicaHolder replicaHolder)
		{
			Instance document = find(token, id);
			if (null == document) return new Status("getDocumentStream1 failed: unknown document");
			Instance stream = new Instance();
			stream.setValue("Datas", document.getValue("Datas"));
			Replica replica = new Replica();
			add(replica, "Stream", stream);
			replicaHolder.setValue(replica);
			return new Status("OK");
		}
		
		public virtual Status getDocumentURL(SessionToken token, Identifier id, StringHolder url)
		{
			Instance document = find(token, id);
			if (null == document) return new Status("getDocumentURL failed: unknown document");
			url.setValue((string)document.getValue("URL"));
			return new Status("OK");
		}
		
		public virtual Status logout(SessionToken token)
		{
			check(token);
			_tokens.Remove(token.ToString());
			return new Status("OK");
		}
		
		private void check(SessionToken token)
		{
			if (null == token || !_tokens.Contains(token.ToString()))
				throw new CATServiceException("unknown session token " + token);
		}
		
		private Instance find(SessionToken token, Identifier id)
		{
			check(token);
			Instance instance;
			return _objects.TryGetValue(StringImpl.createString(id.getIdentifier()), out instance) ? instance : null;
		}
		
		private static sbyte[] bytes(string id)
		{
			return null == id ? null : StringImpl.getBytes(id);
		}
		
		private static bool named(PackageIdentifier identifier, string key)
		{
			return key == identifier.getName() || (null != identifier.getID() && key == StringImpl.createString(identifier.getID()));
		}
		
		private static void add(Replica replica, string className, Instance instance)
		{
			ClassDef classDef = replica.getClasses().getItem(className);
			if (null == classDef)
			{
				classDef = new ClassDef(className);
				replica.getClasses().add(classDef);
			}
			classDef.getInstances().add(instance);
		}
	}
}
