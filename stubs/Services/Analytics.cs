// Stand-in for the Unity Analytics service (headless): custom events are recorded in memory and logged, nothing is sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		// Every event sent, in order, with a copy of its data (empty when none was given).
		public static readonly List<(string name, IDictionary<string, object> data)> sentEvents = new List<(string name, IDictionary<string, object> data)>();

		public static void CustomEvent(string customEventName)
		{
			CustomEvent(customEventName, null);
		}

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			var data = eventData != null ? new Dictionary<string, object>(eventData) : new Dictionary<string, object>();
			sentEvents.Add((customEventName, data));
			Debug.Log(string.Format("Analytics: {0} {{{1}}}", customEventName, string.Join(", ", data.Select(pair => pair.Key + "=" + pair.Value))));
		}
	}
}
