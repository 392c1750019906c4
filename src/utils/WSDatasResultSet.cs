/*
 * Holds rows as two parallel lists, class name and instance, filled together by addRow; attribute
 * values are looked up only when getValue is asked.
 */
using System.Collections.Generic;
using com.quavanex.catjsystem.catjsyreplica;

namespace com.quavanex.PPRNPEWS.utils
{
	public class WSDatasResultSet
	{
		private List<string> _types = new List<string>();
		
		private List<Instance> _instances = new List<Instance>();
		
		public virtual void addRow(string type, Instance instance)
		{
			_types.Add(type);
			_instances.Add(instance);
		}
		
		public virtual int size()
		{
			return _instances.Count;
		}
		
		public virtual string getType(int row)
		{
			// A row outside 0..size()-1 throws ArgumentOutOfRangeException.
			return _types[row];
		}
		
		public virtual object getValue(int row, string attribute)
		{
			return PPRReplicaServices.getInstanceValue(_instances[row], attribute);
		}
	}
}
