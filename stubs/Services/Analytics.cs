// Stand-in for the Unity Analytics service (headless): custom events are recorded in the log, nothing is sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string customEventName)
		{
			CustomEvent(customEventName, null);
		}

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			string data = eventData == null ? "" : string.Join(", ", eventData.Select(pair => pair.Key + "=" + pair.Value));
			Debug.Log(string.Format("Analytics: {0} {{{1}}}", customEventName, data));
		}
	}
}
