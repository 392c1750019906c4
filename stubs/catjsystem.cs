// Stand-in for the CAT system framework that the portal server runs on: its session, monitors,
// web service infrastructure (service manager, holders, service exception) and replicas.
using System;
using System.Collections.Generic;

namespace com.quavanex.catjsystem
{
	public class CATSession
	{
	}
}

namespace com.quavanex.catjsystem.catjsymonitor
{
	public interface CATIMonitor
	{
		void traceText(string text);
		bool isTracing(int level);
		void traceException(string text, Exception ex);
	}
	
	public class CATMonitor : CATIMonitor
	{
		private static readonly int _level = int.Parse(Environment.GetEnvironmentVariable("CATMONITOR_LEVEL") ?? "0");
		
		private string _name;
		
		public CATMonitor(string name)
		{
			_name = name;
		}
		
		public virtual bool isTracing(int level)
		{
			return _level >= level;
		}
		
		public virtual void traceText(string text)
		{
			if (isTracing(1)) Console.Error.WriteLine(_name + ": " + text);
		}
		
		public virtual void traceException(string text, Exception ex)
		{
			traceText(text + ": " + ex.Message);
		}
	}
}

namespace com.quavanex.catjwsinfra
{
	public class CATServiceException : java.lang.Exception
	{
		public CATServiceException(string message) : base(message)
		{
		}
	}
	
	public class CATServiceManager
	{
		private static readonly CATServiceManager _instance = new CATServiceManager();
		
		private Dictionary<string, object> _services = new Dictionary<string, object>();
		
		public static CATServiceManager getInstance()
		{
			return _instance;
		}
		
		public virtual void registerService(string name, object service)
		{
			lock (_services) _services[name] = service;
		}
		
		public virtual object findService(string name)
		{
			object service;
			lock (_services) return _services.TryGetValue(name, out service) ? service : null;
		}
	}
}

namespace com.quavanex.catjwsinfra.catjwsitype
{
	public class Holder<T>
	{
		private T _value;
		
		public virtual T getValue()
		{
			return _value;
		}
		
		public virtual void setValue(T value)
		{
			_value = value;
		}
	}
	
	public class StringHolder : Holder<string>
	{
	}
}

namespace com.quavanex.catjsystem.catjsyreplica
{
	public class ReplicaHolder : com.quavanex.catjwsinfra.catjwsitype.Holder<Replica>
	{
	}
	
	public class Replica
	{
		private ClassDefSet _classes = new ClassDefSet();
		
		public virtual ClassDefSet getClasses()
		{
			return _classes;
		}
	}
	
	public class ItemSet<T>
	{
		protected List<T> _items = new List<T>();
		
		public virtual int getLength()
		{
			return _items.Count;
		}
		
		public virtual T getItem(int index)
		{
			return _items[index];
		}
		
		public virtual void add(T item)
		{
			_items.Add(item);
		}
	}
	
	public class ClassDefSet : ItemSet<ClassDef>
	{
		public virtual ClassDef getItem(string name)
		{
			return _items.Find(c => c.getName() == name);
		}
	}
	
	public class ClassDef
	{
		private string _name;
		
		private InstanceSet _instances = new InstanceSet();
		
		public ClassDef(string name)
		{
			_name = name;
		}
		
		public virtual string getName()
		{
			return _name;
		}
		
		public virtual InstanceSet getInstances()
		{
			return _instances;
		}
	}
	
	public class InstanceSet : ItemSet<Instance>
	{
	}
	
	public class Instance
	{
		private Dictionary<string, object> _values = new Dictionary<string, object>();
		
		public virtual object getValue(string attribute)
		{
			object value;
			return _values.TryGetValue(attribute, out value) ? value : null;
		}
		
		public virtual void setValue(string attribute, object value)
		{
			_values[attribute] = value;
		}
	}
}
