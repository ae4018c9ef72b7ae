// Stand-in for the Unity engine's analytics and crash-reporting services and the UnityEngine.Events
// namespace (imported by the scripts, no member used). Nothing is sent anywhere: events are recorded and logged.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    // A namespace with no type does not reach another assembly's `using`.
    internal static class NamespaceMarker { }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok = 0
    }

    public static class Analytics
    {
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> Sent = new List<KeyValuePair<string, IDictionary<string, object>>>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var copy = eventData != null ? new Dictionary<string, object>(eventData) : new Dictionary<string, object>();
            lock (Sent) Sent.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, copy));
            var parts = new List<string>();
            foreach (var kv in copy) parts.Add(kv.Key + "=" + kv.Value);
            Debug.Log("Analytics event " + customEventName + " {" + string.Join(", ", parts) + "}");
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.CrashLog
{
    public static class CrashReporting
    {
        public static string ProjectId { get; private set; }

        public static void Init(string cloudProjectId, string appVersion, string userId)
        {
            ProjectId = cloudProjectId;
            Debug.Log("Crash reporting started for project " + cloudProjectId + ", version " + appVersion);
        }
    }
}
