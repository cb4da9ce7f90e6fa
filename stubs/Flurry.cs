// Stand-in for the Flurry analytics SDK: no service is reached; each call is written to the log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Analytics
{
    public class MonoSingleton<T> where T : new()
    {
        public static T Instance { get; } = new T();
    }

    /// <summary>
    /// Logs with Debug.Log only: EventsManager sends error log lines back to LogError.
    /// </summary>
    public class Flurry : MonoSingleton<Flurry>
    {
        public void StartSession(string iosKey, string androidKey)
        {
            Debug.Log("[Flurry] StartSession: " + iosKey + ", " + androidKey);
        }

        public void LogEvent(string eventId)
        {
            Debug.Log("[Flurry] LogEvent: " + eventId);
        }

        public void LogEvent(string eventId, Dictionary<string, string> parameters)
        {
            Debug.Log("[Flurry] LogEvent: " + eventId + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}");
        }

        public void BeginLogEvent(string eventId)
        {
            Debug.Log("[Flurry] BeginLogEvent: " + eventId);
        }

        public void EndLogEvent(string eventId)
        {
            Debug.Log("[Flurry] EndLogEvent: " + eventId);
        }

        public void LogError(string errorId, string message, object target)
        {
            Debug.Log("[Flurry] LogError: " + errorId + " (" + message + ")");
        }
    }
}
