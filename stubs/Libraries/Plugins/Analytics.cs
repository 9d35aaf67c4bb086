// Stands in for the analytics back end's glue (MfUnity.ThirdParty.Analytics): writes each event with
// its parameters to the log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MfUnity.ThirdParty.Analytics
{
	public static class MfAnalyticsGlue
	{
		public static void LogEvent(string eventName, IDictionary<string, string> parameters)
		{
			Debug.Log("Analytics: " + eventName + " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
		}
	}
}
