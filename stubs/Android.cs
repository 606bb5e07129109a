// Stand-ins for the Java side that Logger reaches through the bridge: Android's Intent, the
// engine's player activity, and the device's log writer service with its Constants. While
// enabled, the log writer appends every Debug.Log and Debug.LogError line to the path that its
// last command gave.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Android
{
    public class Intent
    {
        public readonly string action;
        public readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public Intent(string action)
        {
            this.action = action;
        }

        public Intent putExtra(string name, bool value)
        {
            extras[name] = value;
            return this;
        }

        public Intent putExtra(string name, string value)
        {
            extras[name] = value;
            return this;
        }
    }

    public class UnityPlayer
    {
        public static readonly Activity currentActivity = new Activity();
    }

    public class Activity
    {
        public void sendBroadcast(Intent intent)
        {
            LogWriter.OnReceive(intent);
        }
    }

    public static class Constants
    {
        public const string ACTION_COMMAND = "logwriter.action.COMMAND";
        public const string EXTRA_ENABLED = "logwriter.extra.ENABLED";
        public const string EXTRA_PATH = "logwriter.extra.PATH";
    }

    public static class LogWriter
    {
        static bool enabled;
        static string path;

        static LogWriter()
        {
            Debug.LineLogged += line =>
            {
                if (enabled)
                {
                    File.AppendAllText(path, line + Environment.NewLine);
                }
            };
        }

        public static void OnReceive(Intent intent)
        {
            if (intent.action != Constants.ACTION_COMMAND)
            {
                return;
            }
            enabled = (bool)intent.extras[Constants.EXTRA_ENABLED];
            path = (string)intent.extras[Constants.EXTRA_PATH];
            Console.WriteLine("LogWriter: enabled=" + enabled + " path=" + path);
        }
    }
}
