/*
 * Flattens a held replica into a result set of one row per instance, tagged with its class name.
 */
using com.quavanex.catjsystem.catjsyreplica;

namespace com.quavanex.PPRNPEWS.utils
{
	public class WSDatasConvertor
	{
		public static WSDatasResultSet convertFrom(ReplicaHolder replicaHolder, string type)
		{
			WSDatasResultSet resultSet = new WSDatasResultSet();
			Replica replica = replicaHolder.getValue();
			// No replica gives an empty result set, not null.
			if (null != replica)
			{
				ClassDefSet classes = replica.getClasses();
				for (int i = 0; i < classes.getLength(); i++)
				{
					ClassDef classDef = classes.getItem(i);
					// A null type keeps every class; otherwise names must match exactly, case
					// included.
					if ((null != type) && !type.Equals(classDef.getName()))
						continue;
					InstanceSet instances = classDef.getInstances();
					for (int j = 0; j < instances.getLength(); j++)
					{
						resultSet.addRow(classDef.getName(), instances.getItem(j));
					}
				}
			}
			return resultSet;
		}
	}
}
