// Stand-in for the engine's analytics service (UnityEngine.Analytics): records the events sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static readonly List<string> Events = new List<string>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Events.Add(customEventName);
            return AnalyticsResult.Ok;
        }
    }
}
