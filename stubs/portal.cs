// Stand-in for the PPR portal that loads this engine: the engine base class, its error, criteria,
// portal UIDs, NLS string arrays, the register of adapters' web services and session tokens,
// and its CORBA connections (this project opens none).
using System.Collections.Generic;
using java.util;
using com.quavanex.catjsystem;
using com.quavanex.pprgenericws;
using com.quavanex.PPRNBbase.interfaces;

namespace com.quavanex.PPRNBregistry.controler.interfaces
{
	public abstract class PPRServiceEngine
	{
	}
}

namespace com.quavanex.PPRNBbase.exception
{
	public class CATPPRCtrlError : java.lang.Throwable
	{
		public CATPPRCtrlError(System.Exception cause, string component, string message) : base(component + ": " + message, cause)
		{
		}
	}
}

namespace com.quavanex.PPRNBbase.query
{
	public class PPRCriteria
	{
	}
}

namespace com.quavanex.PPRNBbase.uid
{
	public class PortalUID
	{
		private string _adapter;
		
		private string _type;
		
		private string _id;
		
		public PortalUID(string adapter, string type, string id)
		{
			_adapter = adapter;
			_type = type;
			_id = id;
		}
		
		public virtual string getAdapter()
		{
			return _adapter;
		}
		
		public virtual string getType()
		{
			return _type;
		}
		
		public override string ToString()
		{
			return _id;
		}
	}
}

namespace com.quavanex.PPRNBbase.interfaces
{
	public interface PPRNLSStringArrayIF
	{
		string[] getValues();
		string[] getNLSValues();
	}
}

namespace com.quavanex.PPRNBbase.interfaces.implementation
{
	public class PPRNLSStringArray : PPRNLSStringArrayIF
	{
		private string[] _values;
		
		private string[] _nlsValues;
		
		public PPRNLSStringArray(string[] values, string[] nlsValues, bool unused)
		{
			_values = values;
			_nlsValues = nlsValues;
		}
		
		public PPRNLSStringArray(string[] values) : this(values, values, false)
		{
		}
		
		public virtual string[] getValues()
		{
			return _values;
		}
		
		public virtual string[] getNLSValues()
		{
			return _nlsValues;
		}
	}
}

namespace com.quavanex.PPRNBregistry.services.register
{
	public class WSRegisterManager
	{
		private static Dictionary<CATSession, WSRegisterManager> _managers = new Dictionary<CATSession, WSRegisterManager>();
		
		private Dictionary<string, string> _webServices = new Dictionary<string, string>();
		
		private Dictionary<string, SessionToken> _tokens = new Dictionary<string, SessionToken>();
		
		public static WSRegisterManager getRegisterManager(CATSession session)
		{
			lock (_managers)
			{
				WSRegisterManager manager;
				if (!_managers.TryGetValue(session, out manager)) _managers[session] = manager = new WSRegisterManager();
				return manager;
			}
		}
		
		public virtual void registerAdapter(string adapter, string webService, SessionToken token)
		{
			_webServices[adapter] = webService;
			_tokens[adapter] = token;
		}
		
		public virtual string getWebServiceForAdapter(string adapter)
		{
			string webService;
			return _webServices.TryGetValue(adapter, out webService) ? webService : null;
		}
		
		public virtual SessionToken getSessionToken(string adapter)
		{
			SessionToken token;
			return _tokens.TryGetValue(adapter, out token) ? token : null;
		}
		
		public virtual void removeSessionToken(string adapter)
		{
			_tokens.Remove(adapter);
		}
		
		public virtual Enumeration getAllAdapters()
		{
			return new AdapterEnumeration(new List<string>(_webServices.Keys));
		}
		
		private class AdapterEnumeration : Enumeration
		{
			private List<string> _adapters;
			
			private int _next;
			
			public AdapterEnumeration(List<string> adapters)
			{
				_adapters = adapters;
			}
			
			public bool hasMoreElements()
			{
				return _next < _adapters.Count;
			}
			
			public object nextElement()
			{
				return _adapters[_next++];
			}
		}
	}
}

namespace com.quavanex.PPRNBbase.corba
{
	public class WASCorbaConnectAccess
	{
		public static void removeClientInSession(CATSession session)
		{
		}
	}
}
