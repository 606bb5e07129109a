// Stand-in for the Google Analytics plug-in's tracker component: the service cannot be reached
// here, so the tracker prints its settings when it wakes, queues a hit for each call and prints
// the queued hits when they are dispatched.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Awake stores the tracker in instance and queues a session start, plus a launch event when
/// sendLaunchEvent is set; each Log call and StopSession queue one text hit, and DispatchHits
/// prints then clears them.
/// </summary>
public class GoogleAnalyticsV4 : MonoBehaviour
{
    public enum DebugMode
    {
        WARNING
    }

    public static GoogleAnalyticsV4 instance;

    public string androidTrackingCode;
    public string IOSTrackingCode;
    public string otherTrackingCode;
    public string productName;
    public string bundleIdentifier;
    public string bundleVersion;
    public bool sendLaunchEvent;
    public bool UncaughtExceptionReporting;
    public bool enableAdId;
    public DebugMode logLevel;

    readonly List<string> hits = new List<string>();

    void Awake()
    {
        instance = this;
        Console.WriteLine("GoogleAnalyticsV4: tracker " + otherTrackingCode + " (android " + androidTrackingCode + ", iOS " + IOSTrackingCode
            + ") for " + productName + " " + bundleIdentifier + " " + bundleVersion + ", launch event " + sendLaunchEvent
            + ", exception reporting " + UncaughtExceptionReporting + ", ad id " + enableAdId + ", log level " + logLevel);
        Queue("session start");
        if (sendLaunchEvent)
        {
            Queue("event Application/Launch");
        }
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Queue("event " + eventCategory + "/" + eventAction + "/" + eventLabel + "/" + value);
    }

    public void LogException(string exceptionDescription, bool isFatal)
    {
        Queue("exception " + exceptionDescription + " fatal=" + isFatal);
    }

    public void LogScreen(string title)
    {
        Queue("screen " + title);
    }

    public void StopSession()
    {
        Queue("session end");
    }

    public void DispatchHits()
    {
        Console.WriteLine("GoogleAnalyticsV4: dispatch " + hits.Count + " hits: " + string.Join("; ", hits));
        hits.Clear();
    }

    void Queue(string hit)
    {
        Console.WriteLine("GoogleAnalyticsV4: queued " + hit);
        hits.Add(hit);
    }
}
