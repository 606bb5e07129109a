/*
 * Checks, through printed output, how Analytics passes calls to Flurry, the Google Analytics
 * tracker and a DebugAnalyticsComponent. Each test makes calls and then searches Output, supplied
 * by the Scene base class, for the lines each service prints. Comparing the positions Index
 * returns checks the order in which the services received a call. Other tests cover sessions
 * across pause and quit, calls after destruction, and an invalid Flurry ID.
 */
using System;
using System.Collections.Generic;
using Evrerel;
using UnityEngine;
using Xunit;

public class AnalyticsTests : Scene
{
    /// <summary>
    /// Fails with the whole Output when text is absent. The returned position lets a test compare
    /// the order of lines.
    /// </summary>
    int Index(string text)
    {
        int index = Output.IndexOf(text, StringComparison.Ordinal);
        Assert.True(index >= 0, "missing: " + text + "\n" + Output);
        return index;
    }

    [Fact]
    public void EventReachesEveryServiceInRegistrationOrder()
    {
        Analytics.Instance.AddAnalytics(new DebugAnalyticsComponent());
        Analytics.LogScreen("Sky");
        Analytics.LogEvent("Menu", "Open");

        int flurry = Index("Flurry: logEvent(Menu - Open (Sky))");
        int google = Index("GoogleAnalyticsV4: queued event Menu/Open//0");
        int debug = Index("Analytics.event: category: Menu action: Open");
        // The order follows registration, with the debug component added last.
        Assert.True(flurry < google && google < debug);
    }

    [Fact]
    public void FlurryNamesEventsAfterTheScreen()
    {
        Analytics.Instance.AddAnalytics(new DebugAnalyticsComponent());
        Analytics.LogEvent("Menu", "Open");
        Analytics.LogError("early", false);
        Analytics.LogScreen("Sky");
        Analytics.LogEvent("Menu", "Open", true);
        Analytics.LogEventWithValue("Menu", "Zoom", "", 3);
        Analytics.LogEventWithValue("Menu", "Zoom", "In", 3, true);
        Analytics.LogError("late", true);

        // The trailing newline rules out any parameters or screen after the name. Before LogScreen
        // no screen is attached. After it, asparam true passes Screen=Sky as a parameter, false
        // appends (Sky) to the name, and an empty label with value 3 prints neither.
        Index("Flurry: logEvent(Menu - Open)\n");
        Index("Flurry: logEvent(Error, {Message=early, IsFatal=False})");
        Index("Flurry: logEvent(Menu - Open, {Screen=Sky})");
        Index("Flurry: logEvent(Menu - Zoom (Sky))\n");
        Index("Flurry: logEvent(Menu - Zoom, {Label=In, Value=3, Screen=Sky})");
        Index("Flurry: logEvent(Error (Sky), {Message=late, IsFatal=True})");
    }

    [Fact]
    public void SessionsFollowTheApplication()
    {
        _ = Analytics.Instance;
        Assert.True(Index("Flurry: setReportLocation(True)") < Index("Flurry: onStartSession(YOUR_FLURRY_ID"));
        Index("GoogleAnalyticsV4: tracker YOUR_GOOGLE_ANALYTICS_ID");

        EngineHost.Pause(true);
        // Occurrences are counted as the number of split pieces minus one. Pausing adds no session
        // start and dispatches the two queued hits, while resuming starts a second session.
        Assert.Equal(1, Output.Split("onStartSession").Length - 1);
        Index("GoogleAnalyticsV4: dispatch 2 hits: session start; event Application/Launch");
        EngineHost.Pause(false);
        Assert.Equal(2, Output.Split("onStartSession").Length - 1);

        EngineHost.Quit();
        Index("Flurry: onEndSession()");
        Index("GoogleAnalyticsV4: dispatch 1 hits: session end");
        Assert.True(Singleton<Analytics>.IsDestroyed);
    }

    [Fact]
    public void OnLogEventFollowsEventCallsOnly()
    {
        int raised = 0;
        Analytics.Instance.OnLogEvent += () => raised++;
        Analytics.LogEvent("A", "B");
        Analytics.LogEvent("A", "B", "C");
        Analytics.LogEventWithValue("A", "B", "C", 1);
        Analytics.LogEvent("A", new Dictionary<string, string>());
        Analytics.LogScreen("Sky");
        Analytics.LogError(new Exception("e"));
        Analytics.OnApplicationPause(true);
        // Only the four event calls raise the event; the screen, error and pause calls don't.
        Assert.Equal(4, raised);
    }

    [Fact]
    public void CallsAfterDestructionAreDropped()
    {
        UnityEngine.Object.Destroy(Analytics.Instance.gameObject);
        string before = Output;
        Analytics.LogEvent("Menu", "Open");
        Analytics.LogScreen("Sky");
        Analytics.OnApplicationQuit();
        // Output is unchanged, so once the Analytics object is destroyed every call prints
        // nothing.
        Assert.Equal(before, Output);
        Assert.Null(GameObject.Find("Analytics"));
    }

    [Fact]
    public void DebugComponentUsesItsTemplates()
    {
        Analytics.Instance.AddAnalytics(new DebugAnalyticsComponent());
        Analytics.LogEventWithValue("Menu", "Open", "", 5);
        Analytics.LogEventWithValue("Menu", "Open", "Top", 5);
        Analytics.LogEvent("Cat", new Dictionary<string, string> { { "a", "1" }, { "b", "2" } });
        Analytics.LogError(new Exception("boom"), true);
        Analytics.LogScreen("Sky");

        Index("Analytics.event: category: Menu action: Open\n");
        Index("Analytics.event: category: Menu action: Open label: Top value: 5");
        Index("Analytics.event: category: Cat params: \n[a : 1] [b : 2] \n");
        Index("Analytics.error: boom isFatal: True");
        Index("Analytics.screen: Sky");
    }

    [Fact]
    public void AnEmptyIdStopsTheComponents()
    {
        // The finally block restores FlurryID, so later tests keep it even when an assertion
        // fails. The Flurry constructor throws, the error is logged, the debug component still
        // receives events, and the tracker never appears.
        var flurryId = FlurryIdentifier.FlurryID;
        FlurryIdentifier.FlurryID = "";
        try
        {
            Assert.Throws<Exception>(() => new FlurryAnalyticsComponent());
            Analytics.Instance.AddAnalytics(new DebugAnalyticsComponent());
            Analytics.LogEvent("Menu", "Open");
            Index("Error: System.Exception: FlurryAnalyticsComponent: Invalid Flurry ID");
            Index("Analytics.event: category: Menu action: Open");
            Assert.DoesNotContain("GoogleAnalyticsV4", Output);
        }
        finally
        {
            FlurryIdentifier.FlurryID = flurryId;
        }
    }
}
