// Stand-in for the Flurry analytics plug-in (FlurryAgent and the FlurryScript component): the
// service cannot be reached here, so each call prints what it is given.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FlurryAgent
{
    static readonly FlurryAgent instance = new FlurryAgent();

    public static FlurryAgent Instance
    {
        get { return instance; }
    }

    public void setReportLocation(bool reportLocation)
    {
        Print("setReportLocation(" + reportLocation + ")");
    }

    public void onStartSession(string apiKey, string version)
    {
        Print("onStartSession(" + apiKey + ", " + version + ")");
    }

    public void onEndSession()
    {
        Print("onEndSession()");
    }

    public void logEvent(string eventId)
    {
        Print("logEvent(" + eventId + ")");
    }

    public void logEvent(string eventId, Dictionary<string, string> parameters)
    {
        Print("logEvent(" + eventId + ", " + Format(parameters) + ")");
    }

    public void beginLogEvent(string eventId, Dictionary<string, string> parameters)
    {
        Print("beginLogEvent(" + eventId + ", " + Format(parameters) + ")");
    }

    public void endLogEvent(string eventId, Dictionary<string, string> parameters)
    {
        Print("endLogEvent(" + eventId + ", " + Format(parameters) + ")");
    }

    static string Format(Dictionary<string, string> parameters)
    {
        return parameters == null ? "null" : "{" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
    }

    static void Print(string call)
    {
        Console.WriteLine("Flurry: " + call);
    }
}

/// <summary>
/// Starts a Flurry session with ApiKey when the scene starts.
/// </summary>
public class FlurryScript : MonoBehaviour
{
    public string ApiKey;

    void Start()
    {
        FlurryAgent.Instance.onStartSession(ApiKey, Application.version);
    }
}
