// Stand-in for the Visual J# runtime (vjslib), which exists only for Windows' .NET Framework:
// the members of java.lang, java.util and com.ms.vjsharp.lang that this project calls.
using System.Reflection;
using System.Text;

namespace java.lang
{
	public class System
	{
		public static long currentTimeMillis()
		{
			return global::System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		}
	}
	
	public class Throwable : global::System.Exception
	{
		public Throwable(string message) : base(message)
		{
		}
		
		public Throwable(string message, global::System.Exception cause) : base(message, cause)
		{
		}
		
		public virtual string getMessage()
		{
			return Message;
		}
		
		public virtual void printStackTrace()
		{
			global::System.Console.Error.WriteLine(ToString());
		}
	}
	
	public class Exception : Throwable
	{
		public Exception(string message) : base(message)
		{
		}
	}
	
	public class StringImpl
	{
		public static sbyte[] getBytes(string s)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(s);
			sbyte[] result = new sbyte[bytes.Length];
			global::System.Buffer.BlockCopy(bytes, 0, result, 0, bytes.Length);
			return result;
		}
		
		public static string createString(sbyte[] s)
		{
			byte[] bytes = new byte[s.Length];
			global::System.Buffer.BlockCopy(s, 0, bytes, 0, s.Length);
			return Encoding.UTF8.GetString(bytes);
		}
		
		public static string createString(string s)
		{
			return s;
		}
	}
	
	public class Class
	{
		private global::System.Type _type;
		
		private Class(global::System.Type type)
		{
			_type = type;
		}
		
		public static Class FromType(global::System.Type type)
		{
			return new Class(type);
		}
		
		public static Class forName(string name)
		{
			foreach (Assembly assembly in global::System.AppDomain.CurrentDomain.GetAssemblies())
			{
				global::System.Type type = assembly.GetType(name);
				if (null != type) return new Class(type);
			}
			// Java's Class.forName throws ClassNotFoundException; this stub throws a plain
			// java.lang.Exception whose message starts with that name.
			throw new Exception("ClassNotFoundException: " + name);
		}
		
		public virtual reflect.Method getDeclaredMethod(string name, Class[] parameterTypes)
		{
			global::System.Type[] types = global::System.Array.ConvertAll(parameterTypes, c => c._type);
			MethodInfo method = _type.GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, types, null);
			if (null == method) throw new Exception("NoSuchMethodException: " + name);
			return new reflect.Method(method);
		}
	}
}

namespace java.lang.reflect
{
	public class Method
	{
		private MethodInfo _method;
		
		public Method(MethodInfo method)
		{
			_method = method;
		}
		
		public virtual object invoke(object obj, object[] args)
		{
			// Java wraps an exception from the called method in InvocationTargetException; this
			// stub lets .NET's TargetInvocationException through instead.
			return _method.Invoke(obj, args);
		}
	}
}

namespace java.util
{
	public interface Enumeration
	{
		bool hasMoreElements();
		object nextElement();
	}
	
	/// <summary>
	/// Empty in this stub, unlike java.util.Hashtable, which is a full key-value map.
	/// </summary>
	public class Hashtable
	{
	}
}

namespace com.ms.vjsharp.lang
{
	public class ThrowableWrapper
	{
		public static java.lang.Throwable wrapThrowable(System.Exception ex)
		{
			java.lang.Throwable throwable = ex as java.lang.Throwable;
			return null != throwable ? throwable : new java.lang.Throwable(ex.Message, ex);
		}
	}
}
