/*
 * Sends analytics calls to Flurry through FlurryAgent.Instance. It turns the
 * category/action/label/value model into Flurry event names plus string parameter dictionaries.
 * Construction checks FlurryIdentifier.FlurryID, enables location reporting and opens a session
 * tagged with a Major.Minor.Build version; resuming from pause opens a session again, and quitting
 * ends it. LogScreen only stores the name in currentScreen, which LogEventWithParameters and
 * LogError then put into the event name or a Screen parameter. Dictionary, begin and end events
 * pass straight to FlurryAgent with the category as the event name.
 */
using System;
using System.Collections.Generic;
namespace Evrerel {
    public class FlurryAnalyticsComponent : IAnalyticsComponent
    {
        /// <summary>
        /// Built from Versions.Version and leaves out the revision part. For example, Major 2,
        /// Minor 5 and Build 103 give 2.5.103.
        /// </summary>
        private string Version
        {
            get
            {
                return string.Format("{0}.{1}.{2}", Versions.Version.Major, Versions.Version.Minor, Versions.Version.Build);
            }
        }

        public FlurryAnalyticsComponent()
        {
            // Throwing here aborts Analytics.Awake before any later component is added.
            if (string.IsNullOrEmpty(FlurryIdentifier.FlurryID))
            {
                throw new System.Exception("FlurryAnalyticsComponent: Invalid Flurry ID. Disable Flurry analitycs or set valid FlurryID");
            }
            FlurryAgent.Instance.setReportLocation(true);
            FlurryAgent.Instance.onStartSession(FlurryIdentifier.FlurryID, Version);
        }

        public void LogEvent(string eventCategory, string eventAction, bool useScreenAsParameter)
        {
            LogEventWithParameters(eventCategory, eventAction, null, useScreenAsParameter);
        }

        /// <summary>
        /// An empty label sends no parameters at all rather than an empty Label entry.
        /// </summary>
        public void LogEvent(string eventCategory, string eventAction, string eventLabel, bool useScreenAsParameter)
        {
            if (string.IsNullOrEmpty(eventLabel))
            {
                LogEventWithParameters(eventCategory, eventAction, null, useScreenAsParameter);
            }
            else
            {
                LogEventWithParameters(eventCategory, eventAction, new Dictionary<string, string>
                {
                    {
                        FlurryAnalyticsComponent.logEventParameterLabel,
                        eventLabel
                    }
                }, useScreenAsParameter);
            }
        }

        /// <summary>
        /// The value travels only as a Value string next to Label. With an empty label both are
        /// dropped and the event is sent with no parameters.
        /// </summary>
        public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value, bool useScreenAsParameter)
        {
            if (string.IsNullOrEmpty(eventLabel))
            {
                LogEventWithParameters(eventCategory, eventAction, null, useScreenAsParameter);
            }
            else
            {
                LogEventWithParameters(eventCategory, eventAction, new Dictionary<string, string>
                {
                    {
                        FlurryAnalyticsComponent.logEventParameterLabel,
                        eventLabel
                    },
                    {
                        FlurryAnalyticsComponent.logEventParameterValue,
                        value.ToString()
                    }
                }, useScreenAsParameter);
            }
        }

        /// <summary>
        /// Decides where the current screen goes. Take category Menu, action Open and screen Home:
        /// when useScreenAsParameter is false the name is "Menu - Open (Home)", and when it is true
        /// the name is "Menu - Open" with Screen=Home added to the parameters. With no screen
        /// stored, both give "Menu - Open".
        /// </summary>
        private void LogEventWithParameters(string eventCategory, string eventAction, Dictionary<string, string> parameters, bool useScreenAsParameter)
        {
            string eventName;
            if (!useScreenAsParameter)
            {
                if (string.IsNullOrEmpty(this.currentScreen))
                {
                    eventName = string.Format(FlurryAnalyticsComponent.logEventTemplate2, eventCategory, eventAction);
                }
                else
                {
                    eventName = string.Format(FlurryAnalyticsComponent.logEventTemplate3, this.currentScreen, eventCategory, eventAction);
                }
            }
            else
            {
                eventName = string.Format(FlurryAnalyticsComponent.logEventTemplate2, eventCategory, eventAction);
                if (!string.IsNullOrEmpty(this.currentScreen))
                {
                    if (parameters != null)
                    {
                        // Writes into the dictionary passed in, overwriting any Screen key it
                        // already holds. The callers in this class pass newly built dictionaries.
                        parameters[FlurryAnalyticsComponent.logEventParameterScreen] = this.currentScreen;
                    }
                    else
                    {
                        parameters = new Dictionary<string, string>
                        {
                            {
                                FlurryAnalyticsComponent.logEventParameterScreen,
                                this.currentScreen
                            }
                        };
                    }
                }
            }
            // A null dictionary selects the parameterless logEvent overload.
            if (parameters != null)
            {
                FlurryAgent.Instance.logEvent(eventName, parameters);
                return;
            }
            FlurryAgent.Instance.logEvent(eventName);
        }

        public void LogEvent(string eventCategory, Dictionary<string, string> parameters)
        {
            if (parameters != null)
            {
                FlurryAgent.Instance.logEvent(eventCategory, parameters);
                return;
            }
            FlurryAgent.Instance.logEvent(eventCategory);
        }

        public void LogEventBegin(string eventCategory, Dictionary<string, string> parameters)
        {
            FlurryAgent.Instance.beginLogEvent(eventCategory, parameters);
        }

        public void LogEventEnd(string eventCategory, Dictionary<string, string> parameters)
        {
            FlurryAgent.Instance.endLogEvent(eventCategory, parameters);
        }

        public void LogError(Exception exception, bool isFatal)
        {
            LogError(exception.Message, isFatal);
        }

        /// <summary>
        /// Errors become ordinary Flurry events named Error, or "Error (screen)" when a screen is
        /// set. The message and the True/False fatal flag are sent as parameters.
        /// </summary>
        public void LogError(string message, bool isFatal)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>
            {
                {
                    FlurryAnalyticsComponent.logErrorParameterMessage,
                    message
                },
                {
                    FlurryAnalyticsComponent.logErrorParameterIsFatal,
                    isFatal.ToString()
                }
            };
            if (string.IsNullOrEmpty(this.currentScreen))
            {
                FlurryAgent.Instance.logEvent(FlurryAnalyticsComponent.logErrorTemplate1, dictionary);
                return;
            }
            FlurryAgent.Instance.logEvent(string.Format(FlurryAnalyticsComponent.logErrorTemplate2, this.currentScreen), dictionary);
        }

        /// <summary>
        /// Sends nothing to Flurry; the name only affects events and errors logged later.
        /// </summary>
        public void LogScreen(string name)
        {
            this.currentScreen = name;
        }

        /// <summary>
        /// Only a resume (pause false) reopens the session; pausing sends nothing.
        /// </summary>
        public void OnApplicationPause(bool pause)
        {
            if (!pause)
            {
                FlurryAgent.Instance.onStartSession(FlurryIdentifier.FlurryID, Version);
            }
        }

        public void OnApplicationQuit()
        {
            FlurryAgent.Instance.onEndSession();
        }

        private const string logEventTemplate2 = "{0} - {1}";

        private const string logEventParameterLabel = "Label";

        private const string logEventParameterValue = "Value";

        private const string logEventParameterScreen = "Screen";

        private const string logEventTemplate3 = "{1} - {2} ({0})";

        private const string logErrorTemplate1 = "Error";

        private const string logErrorTemplate2 = "Error ({0})";

        private const string logErrorParameterMessage = "Message";

        private const string logErrorParameterIsFatal = "IsFatal";

        /// <summary>
        /// Starts empty, so events logged before the first LogScreen use the formats without a
        /// screen.
        /// </summary>
        private string currentScreen = string.Empty;
    }
}
