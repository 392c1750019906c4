/*
 * Reads one named attribute of a replica instance through Instance.getValue.
 */
using com.quavanex.catjsystem.catjsyreplica;

namespace com.quavanex.PPRNPEWS.utils
{
	public class PPRReplicaServices
	{
		public static object getInstanceValue(Instance instance, string attribute)
		{
			return instance.getValue(attribute);
		}
	}
}
