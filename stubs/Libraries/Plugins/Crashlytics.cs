// Stands in for the crash-reporting glue (MfUnity.ThirdParty.Fabric): writes what it is told to the log.
using UnityEngine;

namespace MfUnity.ThirdParty.Fabric
{
	public static class MfCrashlyticsGlue
	{
		public static void setUserIdentifier(string id)
		{
			Debug.Log("Crashlytics user id: " + id);
		}

		public static void setUserName(string name)
		{
			Debug.Log("Crashlytics user name: " + name);
		}
	}
}
