/*
 * Sends analytics calls out to a list of IAnalyticsComponent back ends held by the single
 * Analytics instance. Awake registers a Flurry and a Google Analytics component, and AddAnalytics
 * can add more. Every static entry point first checks Singleton<Analytics>.IsDestroyed, then
 * passes its arguments unchanged to each component in registration order. Only the event-logging
 * methods (LogEvent, LogEventBegin, LogEventEnd, LogEventWithValue) raise OnLogEvent afterwards.
 * Screens, errors, pause and quit are forwarded without raising it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Evrerel {
    public sealed class Analytics : Singleton<Analytics>
    {
        private Analytics()
        {
        }

        /// <summary>
        /// Raised once per logged event after every component has received it, not once per
        /// component. Listeners get no arguments, so they cannot tell which event fired.
        /// </summary>
        public event Action OnLogEvent;

        private void Awake()
        {
            // Flurry is added before Google, so it receives each call first. Both constructors
            // throw when their identifier is empty; if the Flurry one throws, the Google component
            // is never added.
            components.Add(new FlurryAnalyticsComponent());
            components.Add(new GoogleAnalyticsComponent());
        }

        /// <summary>
        /// Skips a component already in the list, using List.Contains and therefore Equals.
        /// Registering the same instance twice does not double its reports.
        /// </summary>
        public void AddAnalytics(IAnalyticsComponent component)
        {
            if (!components.Contains(component))
            {
                components.Add(component);
            }
        }

        /// <summary>
        /// Returning early when the singleton is destroyed lets callers log during shutdown without
        /// touching Instance. List.ForEach stops at the first component that throws, so later
        /// components and OnLogEvent are then skipped.
        /// </summary>
        public static void LogEvent(string eventCategory, string eventAction, bool useScreenAsParameter = false)
        {
            if (Singleton<Analytics>.IsDestroyed)
            {
                return;
            }
            Singleton<Analytics>.Instance.components.ForEach(delegate(IAnalyticsComponent x)
            {
                x.LogEvent(eventCategory, eventAction, useScreenAsParameter);
            });
            Extensions.Raise(Singleton<Analytics>.Instance.OnLogEvent);
        }

        public static void LogEvent(string eventCategory, string eventAction, string eventLabel, bool useScreenAsParameter = false)
        {
            if (Singleton<Analytics>.IsDestroyed)
            {
                return;
            }
            Singleton<Analytics>.Instance.components.ForEach(delegate(IAnalyticsComponent x)
            {
                x.LogEvent(eventCategory, eventAction, eventLabel, useScreenAsParameter);
            });
            Extensions.Raise(Singleton<Analytics>.Instance.OnLogEvent);
        }

        public static void LogEvent(string eventCategory, Dictionary<string, string> parameters)
        {
            if (Singleton<Analytics>.IsDestroyed)
            {
                return;
            }
            Singleton<Analytics>.Instance.components.ForEach(delegate(IAnalyticsComponent x)
            {
                x.LogEvent(eventCategory, parameters);
            });
            Extensions.Raise(Singleton<Analytics>.Instance.OnLogEvent);
        }

        /// <summary>
        /// Although this is a private instance method, it still goes through
        /// Singleton&lt;Analytics&gt;.Instance rather than this, so it behaves like the static
        /// forwarders.
        /// </summary>
        private void LogEventBegin(string eventCategory, Dictionary<string, string> parameters)
        {
            if (Singleton<Analytics>.IsDestroyed)
            {
                return;
            }
            Singleton<Analytics>.Instance.components.ForEach(delegate(IAnalyticsComponent x)
            {
                x.LogEventBegin(eventCategory, parameters);
            });
            Extensions.Raise(Singleton<Analytics>.Instance.OnLogEvent);
        }

        private void LogEventEnd(string eventCategory, Dictionary<string, string> parameters)
        {
            if (Singleton<Analytics>.IsDestroyed)
            {
                return;
            }
            Singleton<Analytics>.Instance.components.ForEach(delegate(IAnalyticsComponent x)
            {
                x.LogEventEnd(eventCategory, parameters);
            });
            Extensions.Raise(Singleton<Analytics>.Instance.OnLogEvent);
        }

        /// <summary>
        /// Each component receives the value through its five-argument LogEvent. Flurry drops the
        /// value when the label is empty, while Google passes it through.
        /// </summary>
        public static void LogEventWithValue(string eventCategory, string eventAction, string eventLabel, long value, bool useScreenAsParameter = false)
        {
            if (Singleton<Analytics>.IsDestroyed)
            {
                return;
            }
            Singleton<Analytics>.Instance.components.ForEach(delegate(IAnalyticsComponent x)
            {
                x.LogEvent(eventCategory, eventAction, eventLabel, value, useScreenAsParameter);
            });
            Extensions.Raise(Singleton<Analytics>.Instance.OnLogEvent);
        }

        /// <summary>
        /// This method and the error and lifecycle calls below do not raise OnLogEvent. Components
        /// such as Flurry store this name and attach it to later events.
        /// </summary>
        public static void LogScreen(string name)
        {
            if (Singleton<Analytics>.IsDestroyed)
            {
                return;
            }
            Singleton<Analytics>.Instance.components.ForEach(delegate(IAnalyticsComponent x)
            {
                x.LogScreen(name);
            });
        }

        public static void LogError(Exception exception, bool isFatal = false)
        {
            if (Singleton<Analytics>.IsDestroyed)
            {
                return;
            }
            Singleton<Analytics>.Instance.components.ForEach(delegate(IAnalyticsComponent x)
            {
                x.LogError(exception, isFatal);
            });
        }

        public static void LogError(string message, bool isFatal = false)
        {
            if (Singleton<Analytics>.IsDestroyed)
            {
                return;
            }
            Singleton<Analytics>.Instance.components.ForEach(delegate(IAnalyticsComponent x)
            {
                x.LogError(message, isFatal);
            });
        }

        /// <summary>
        /// The pause flag is forwarded as given. Flurry reopens its session on false, and Google
        /// dispatches hits on true.
        /// </summary>
        public static void OnApplicationPause(bool pause)
        {
            if (Singleton<Analytics>.IsDestroyed)
            {
                return;
            }
            Singleton<Analytics>.Instance.components.ForEach(delegate(IAnalyticsComponent x)
            {
                x.OnApplicationPause(pause);
            });
        }

        public static void OnApplicationQuit()
        {
            if (Singleton<Analytics>.IsDestroyed)
            {
                return;
            }
            Singleton<Analytics>.Instance.components.ForEach(delegate(IAnalyticsComponent x)
            {
                x.OnApplicationQuit();
            });
        }

        /// <summary>
        /// Back ends kept in registration order. The static methods iterate this list through
        /// Instance, so it belongs to the singleton.
        /// </summary>
        private List<IAnalyticsComponent> components = new List<IAnalyticsComponent>();
    }
}
