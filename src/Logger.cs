/*
 * Keeps a global logging flag and, whenever it changes, sends an Android broadcast intent carrying
 * the new state and a log.txt path under Utils.persistentDataPath; setting the current value again
 * sends nothing.
 */
using UnityEngine;
using System;
using Evrerel;

public static class Logger {
    static bool _writeLogs;
    public static bool WriteLogs {
        get {
            return _writeLogs;
        }
        set {
            if(_writeLogs != value) {
                _writeLogs = value;
            
                SendBroadcast(value);
            }
        }
    }

    static void SendBroadcast(bool enable) {
        try {
            using(var constantsClass = new AndroidJavaClass("com.vitotechnology.logwriter.Constants"))
            using(var playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using(var currentActivity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
            using(var intent = new AndroidJavaObject("android.content.Intent", constantsClass.GetStatic<string>("ACTION_COMMAND"))) {
                // putExtra returns the intent as a new Java reference, which is disposed at once
                // to release it.
                intent.Call<AndroidJavaObject>("putExtra", constantsClass.GetStatic<string>("EXTRA_ENABLED"), enable).Dispose();
                intent.Call<AndroidJavaObject>("putExtra", constantsClass.GetStatic<string>("EXTRA_PATH"), Utils.persistentDataPath + "/log.txt").Dispose();
                currentActivity.Call("sendBroadcast", intent);
            }
        } catch(Exception e) {
            Debug.LogError(e);
        }
    }
}
