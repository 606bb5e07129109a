/*
 * Forwards analytics calls to a GoogleAnalyticsV4 component, which the constructor creates on a
 * new GameObject named GoogleAnalytics. The shorter LogEvent overloads fill in a null label and a
 * zero value. All events, screens and errors then go through GoogleAnalyticsV4.instance.
 * Dictionary, begin and end events are ignored. Queued hits are dispatched when the app pauses,
 * and after the session is stopped on quit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Evrerel {
    public class GoogleAnalyticsComponent : IAnalyticsComponent
    {
        public GoogleAnalyticsComponent()
        {
            if (string.IsNullOrEmpty(GoogleAnalyticsIdentifier.ID))
            {
                throw new System.Exception("GoogleAnalyticsComponent: Invalid GoogleAnalitycsID. Disable Google analitycs or set valid GoogleAnalitycsID");
            }
            // The GameObject stays inactive while the component is added and configured, so Unity
            // defers its Awake and OnEnable until SetActive(true). By then they see the tracking
            // codes and settings.
            GameObject gameObject = new GameObject();
            gameObject.SetActive(false);
            gameObject.name = "GoogleAnalytics";
            GoogleAnalyticsV4 ga = gameObject.AddComponent<GoogleAnalyticsV4>();
            this.Initialize(ga);
            ga.enableAdId = GoogleAnalyticsIdentifier.EnableIDFA;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// One ID fills the Android, iOS and other-platform tracking codes. The bundle version uses
        /// the same Major.Minor.Build format as the Flurry session.
        /// </summary>
        private void Initialize(GoogleAnalyticsV4 ga)
        {
            string id = GoogleAnalyticsIdentifier.ID;
            ga.androidTrackingCode = id;
            ga.IOSTrackingCode = id;
            ga.otherTrackingCode = id;
            ga.productName = Application.productName;
            ga.bundleIdentifier = Application.identifier;
            ga.bundleVersion = string.Format("{0}.{1}.{2}", Versions.Version.Major, Versions.Version.Minor, Versions.Version.Build);
            ga.sendLaunchEvent = true;
            ga.UncaughtExceptionReporting = true;
            ga.logLevel = GoogleAnalyticsV4.DebugMode.WARNING;
        }

        /// <summary>
        /// Passes null for the label and 0 for the value.
        /// </summary>
        public void LogEvent(string eventCategory, string eventAction, bool useScreenAsParameter)
        {
            LogEvent(eventCategory, eventAction, null, 0L, useScreenAsParameter);
        }

        public void LogEvent(string eventCategory, string eventAction, string eventLabel, bool useScreenAsParameter)
        {
            LogEvent(eventCategory, eventAction, eventLabel, 0L, useScreenAsParameter);
        }

        public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value, bool useScreenAsParameter)
        {
            GoogleAnalyticsV4.instance.LogEvent(eventCategory, eventAction, eventLabel, value);
        }

        /// <summary>
        /// Dictionary-based events have no counterpart in this component and are dropped.
        /// </summary>
        public void LogEvent(string eventCategory, Dictionary<string, string> parameters)
        {
        }

        public void LogEventBegin(string eventCategory, Dictionary<string, string> parameters)
        {
        }

        public void LogEventEnd(string eventCategory, Dictionary<string, string> parameters)
        {
        }

        public void LogError(Exception exception, bool isFatal)
        {
            LogError(exception.Message, isFatal);
        }

        public void LogError(string message, bool isFatal)
        {
            GoogleAnalyticsV4.instance.LogException(message, isFatal);
        }

        public void LogScreen(string name)
        {
            GoogleAnalyticsV4.instance.LogScreen(name);
        }

        public void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                GoogleAnalyticsV4.instance.DispatchHits();
            }
        }

        /// <summary>
        /// Stops the session first, then dispatches the queued hits.
        /// </summary>
        public void OnApplicationQuit()
        {
            GoogleAnalyticsV4.instance.StopSession();
            GoogleAnalyticsV4.instance.DispatchHits();
        }
    }
}
