// Stand-in for Unity Analytics (no analytics service here): each event is printed as one line.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
        {
            string data = eventData == null ? "" : " {" + string.Join(", ", eventData.Select(p => p.Key + ": " + p.Value)) + "}";
            Console.WriteLine("Analytics: " + customEventName + data);
            return AnalyticsResult.Ok;
        }
    }
}
