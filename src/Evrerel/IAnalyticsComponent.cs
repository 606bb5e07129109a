/*
 * Defines the calls that every analytics back end must accept from Analytics, which forwards each
 * of its static methods to the matching member here. An implementation may leave some of these
 * members empty, as the Google and debug components do.
 */
using System;
using System.Collections.Generic;
namespace Evrerel {
    public interface IAnalyticsComponent
    {
        void LogEvent(string eventCategory, string eventAction, bool useScreenAsParameter);

        void LogEvent(string eventCategory, string eventAction, string eventLabel, bool useScreenAsParameter);

        void LogEvent(string eventCategory, string eventAction, string eventLabel, long value, bool useScreenAsParameter);

        void LogEvent(string eventCategory, Dictionary<string, string> parameters);

        void LogEventBegin(string eventCategory, Dictionary<string, string> parameters);

        void LogEventEnd(string eventCategory, Dictionary<string, string> parameters);

        void LogError(Exception exception, bool isFatal);

        void LogError(string message, bool isFatal);

        void LogScreen(string name);

        void OnApplicationPause(bool pause);

        void OnApplicationQuit();
    }
}
