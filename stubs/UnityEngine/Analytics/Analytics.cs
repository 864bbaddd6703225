// Stand-in for Unity Analytics (UnityEngine.Analytics): CustomEvent records each event in a list the host can read.
// StandardEventPayload and TriggerRule are plain: they only let the project's tracker files compile.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			if (string.IsNullOrEmpty(customEventName)) return;
			// A copy, as the event is sent at once: later changes to the caller's dictionary are not seen.
			AnalyticsHost.events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName,
				eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData)));
		}
	}

	// Host-side: the events sent so far (name, data), cleared by EngineHost.Reset.
	public static class AnalyticsHost
	{
		internal static readonly List<KeyValuePair<string, IDictionary<string, object>>> events = new List<KeyValuePair<string, IDictionary<string, object>>>();
		public static IReadOnlyList<KeyValuePair<string, IDictionary<string, object>>> Events => events;

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Register() => EngineHost.Resetting += events.Clear;
	}

	public class StandardEventPayload { }

	public class TriggerRule { }
}
