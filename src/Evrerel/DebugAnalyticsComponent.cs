/*
 * Writes each analytics call as a formatted text line through NativeLog.Log instead of sending it
 * to a service. The label-based overloads funnel into one of three category/action templates,
 * picking a shorter one when the label is null or empty. Dictionary events, begin and end calls
 * all share one parameter-listing format. Pause and quit do nothing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
namespace Evrerel {
    public class DebugAnalyticsComponent : IAnalyticsComponent
    {
        /// <summary>
        /// Passing a null label selects the category/action-only template.
        /// </summary>
        public void LogEvent(string eventCategory, string eventAction, bool useScreenAsParameter)
        {
            LogEvent(eventCategory, eventAction, null, useScreenAsParameter);
        }

        public void LogEvent(string eventCategory, string eventAction, string eventLabel, bool useScreenAsParameter)
        {
            if (string.IsNullOrEmpty(eventLabel))
            {
                LogEventMessage(string.Format(DebugAnalyticsComponent.logEventTemplate2, eventCategory, eventAction));
                return;
            }
            LogEventMessage(string.Format(DebugAnalyticsComponent.logEventTemplate3, eventCategory, eventAction, eventLabel));
        }

        /// <summary>
        /// With an empty label the value is dropped too, and the call falls back to the two-field
        /// message.
        /// </summary>
        public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value, bool useScreenAsParameter)
        {
            if (string.IsNullOrEmpty(eventLabel))
            {
                LogEvent(eventCategory, eventAction, useScreenAsParameter);
                return;
            }
            LogEventMessage(string.Format(DebugAnalyticsComponent.logEventTemplate4, new object[]
            {
                eventCategory,
                eventAction,
                eventLabel,
                value
            }));
        }

        /// <summary>
        /// Puts every key/value pair on one line after a leading newline. For category Shop and
        /// pairs a=1, b=2 the message reads "Analytics.event: category: Shop params: \n[a : 1] [b :
        /// 2] ".
        /// </summary>
        public void LogEvent(string eventCategory, Dictionary<string, string> parameters)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("\n");
            foreach (var keyValuePair in parameters)
            {
                stringBuilder.AppendFormat("[{0} : {1}] ", keyValuePair.Key, keyValuePair.Value);
            }
            LogEventMessage(string.Format(DebugAnalyticsComponent.logEventTemplate5, eventCategory, stringBuilder));
        }

        /// <summary>
        /// Begin and end are not told apart in the log; both print like a plain dictionary event.
        /// </summary>
        public void LogEventBegin(string eventCategory, Dictionary<string, string> parameters)
        {
            LogEvent(eventCategory, parameters);
        }

        public void LogEventEnd(string eventCategory, Dictionary<string, string> parameters)
        {
            LogEvent(eventCategory, parameters);
        }

        public void LogScreen(string name)
        {
            LogEventMessage(string.Format(DebugAnalyticsComponent.logScreenTemplate, name));
        }

        public void LogError(Exception exception, bool isFatal)
        {
            LogError(exception.Message, isFatal);
        }

        /// <summary>
        /// isFatal is formatted by bool.ToString, so the message shows True or False.
        /// </summary>
        public void LogError(string message, bool isFatal)
        {
            LogEventMessage(string.Format(DebugAnalyticsComponent.logErrorTemplate, message, isFatal));
        }

        public void OnApplicationPause(bool pause)
        {
        }

        public void OnApplicationQuit()
        {
        }

        private void LogEventMessage(string message)
        {
            NativeLog.Log(message);
        }

        private const string unityLogTemplate = "<color=yellow>{0}</color>";

        private const string logEventTemplate2 = "Analytics.event: category: {0} action: {1}";

        private const string logEventTemplate3 = "Analytics.event: category: {0} action: {1} label: {2}";

        private const string logEventTemplate4 = "Analytics.event: category: {0} action: {1} label: {2} value: {3}";

        private const string logEventTemplate5 = "Analytics.event: category: {0} params: {1}";

        private const string logErrorTemplate = "Analytics.error: {0} isFatal: {1}";

        private const string logScreenTemplate = "Analytics.screen: {0}";
    }
}
