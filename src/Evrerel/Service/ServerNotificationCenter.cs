/*
 * Keeps server-sent alert messages cached on disk, decides when one is due, and shows it through a
 * handler the caller supplies. The constructor loads the ids of messages already shown, then the
 * cached message list, then asks the server for the active ids and downloads each unknown one.
 * ParseNotification is the single gate for both the cached list and each downloaded message: it
 * drops shown ids, messages with no trigger actions or missing button titles, and offers for apps
 * already installed. TryShowAlert counts trigger calls per message, shows the first due one and
 * records its id as shown. The list and the shown ids are written back to disk after each change.
 */
using UnityEngine;
using MiniJSON;
using System;
using System.IO;

using System.Collections;
using System.Collections.Generic;
using Evrerel.Network;

namespace Evrerel.Service
{
    
    public sealed class ServerNotificationCenter
    {
        /// <summary>
        /// A trigger a notification waits for: name is compared with the identifier given to
        /// TryShowAlert, currentAttemptCount counts those calls, and the notification becomes due
        /// once the count reaches attemptCount.
        /// </summary>
        class ClientAction
        {
            public string name;
            public int currentAttemptCount;
            public int attemptCount;
            public override string ToString()
            {
                // The labels use the key names that SaveNotifications writes, so launchCount is
                // attemptCount.
                return string.Format("name: {0}\nlaunchCount: {1}\ncurrentLaunchCount: {2}",
                                     this.name, this.attemptCount, this.currentAttemptCount);
            }
        }

        /// <summary>
        /// One parsed message. okAction holds the URL as rewritten by AppFinder.AnalyzeURL, and
        /// appTitle is set only when that URL names a device-specific app that is not installed.
        /// </summary>
        class Notification
        {
            public string identifier;
            public string okTitle; // button `Yes`
            public string okAction;
            public string cancelTitle; // button `No`
            public string appTitle; // app for download, if okAction is market link
            public string title;
            public string text;
            public List<ClientAction> actions;

            public override string ToString()
            {
                string actionsString = "[";
                if (this.actions != null)
                {
                    foreach (var act in this.actions)
                        actionsString += act + " ";
                }
                actionsString += "]";
                return string.Format("identifier:{0}\ntitle:{1}\ntext:{2}\nactions:{3}",
                                        this.identifier, this.title, this.text, actionsString);
            }
        }
        
        /// <summary>
        /// Both files live in Application.temporaryCachePath, next to the downloaded
        /// "active-message-" index and the "action-" message files.
        /// </summary>
        const string alreadySeenNotificationsFileName = "notifications_already_seen.json";
        const string notificationsFileName = "notifications.json";

        string applicationIdentifier;
        string serverURL;
        
        /// <summary>
        /// ParseNotification rejects these ids and RequestNotifications does not fetch them, so a
        /// shown message does not come back. Entries are appended without a duplicate check.
        /// </summary>
        List<string> alreadySeenNotifications = new List<string>();
        List<Notification> notifications = new List<Notification>();

        /// <summary>
        /// The handler shows the alert and calls who with the name of the pressed button; only
        /// "ButtonOk" opens okAction, and any call stops further alerts from this instance.
        /// identifier receives the trigger name passed to TryShowAlert, not the message id.
        /// </summary>
        public delegate void NotificationAction(string identifier, string title, string text,
                                                string okTitle, string cancelTitle, System.Action<string> who);
        
        // MARK: Public
        public ServerNotificationCenter(string applicationIdentifier, string serverURL)
        {
            this.applicationIdentifier = applicationIdentifier;
            this.serverURL = serverURL;

            // The shown ids must be loaded first because ParseNotification filters on them. The
            // cached list must be loaded before the request, so that ids already known are not
            // downloaded again.
            this.LoadAlreadySeenNotifications();
            this.LoadNotifications();
            this.RequestNotifications();
        }
        
        // MARK: Save load
        void LoadAlreadySeenNotifications()
        {
            try
            {
                string path = Path.Combine(Application.temporaryCachePath, alreadySeenNotificationsFileName);
                string jsonstr = Utils.LoadTextFromStreamingAssets(path);
                if (jsonstr == null)
                {
                    Debug.Log("ServerNotificationCenter: can't load already seen notifications");
                    return;
                }
                // The file holds a JSON array of id strings. A non-string element makes the cast
                // throw, and the catch keeps the ids added before it.
                var list = Json.Deserialize(jsonstr) as List<object>;
                if (list == null)
                {
                    Debug.Log("ServerNotificationCenter: can't parse already seen notifications");
                    return;
                }
                // The field is replaced only after the JSON parses as a list, so a missing or
                // malformed file leaves the empty starting list.
                this.alreadySeenNotifications = new List<string>();
                foreach (var obj in list)
                    this.alreadySeenNotifications.Add((string)obj);
            }
            catch (Exception err)
            {
                Debug.LogError("ServerNotificationCenter: can't parse already seen notifications: " + err.Message);
            }
        }

        void SaveAlreadySeenNotifications()
        {
            string str = Json.Serialize(this.alreadySeenNotifications);
            if (str == null)
            {
                Debug.Log("ServerNotificationCenter: can't pack already seen notifications");
                return;
            }
            string path = Path.Combine(Application.temporaryCachePath, alreadySeenNotificationsFileName);
            Utils.WriteAllTextSafe(path, str);
        }

        void UpdateAlreadySeenNotifications(string identifier)
        {
            this.alreadySeenNotifications.Add(identifier);
            this.SaveAlreadySeenNotifications();
        }
        
        void LoadNotifications()
        {
            string path = Path.Combine(Application.temporaryCachePath, notificationsFileName);
            string str = Utils.ReadAllTextSafe(path);
            if (string.IsNullOrEmpty(str))
            {
                Debug.Log("ServerNotificationCenter: can't load notifications");
                return;
            }
            // The root is expected as {"notifications": [...]}, which is the shape
            // SaveNotifications writes.
            var root = Json.Deserialize(str) as Dictionary<string, object>;
            if (root == null)
            {
                Debug.Log("ServerNotificationCenter: can't parse notifications json\n" + str);
                return;
            }
            try
            {
                var notificationList = (IList)root["notifications"];
                // The list is replaced before the loop. If one element throws (a missing "_id" or
                // "ok_button", or a non-object element that becomes a null dictionary), the catch
                // keeps the messages parsed before it and drops the rest.
                this.notifications = new List<Notification>();
                foreach (var notificationJson in notificationList)
                {
                    var notificationDict = (notificationJson as Dictionary<string, object>);
                    var notification = this.ParseNotification(notificationDict);
                    if (notification != null)
                    {
                        this.notifications.Add(notification);
                        Debug.Log("ServerNotificationCenter:LoadNotifications\n" + notification);
                    }
                }
            }
            catch (Exception err)
            {
                Debug.Log("ServerNotificationCenter: can't parse notification " + err + "\n" + str);
            }
        }

        /// <summary>
        /// Parses the single message object that DownloadNotification stored as "action-" plus its
        /// id. An accepted message is appended and the whole list is rewritten, so it survives a
        /// restart without a new download.
        /// </summary>
        void LoadNotification(string identifier)
        {
            string path = Path.Combine(Application.temporaryCachePath, "action-"+identifier);
            string str = Utils.ReadAllTextSafe(path);
            if (string.IsNullOrEmpty(str))
            {
                Debug.Log("ServerNotificationCenter: can't load notifications");
                return;
            }
            var notificationDict = Json.Deserialize(str) as Dictionary<string, object>;
            if (notificationDict == null)
            {
                Debug.Log("ServerNotificationCenter: can't parse notifications json\n" + str);
                return;
            }
            try
            {
                var notification = this.ParseNotification(notificationDict);
                if (notification != null)
                {
                    this.notifications.Add(notification);
                    this.SaveNotifications();
                }
            }
            catch (Exception err)
            {
                Debug.Log("ServerNotificationCenter: can't parse notification " + err + "\n" + str);
            }
        }

        /// <summary>
        /// Returns null for a message it rejects. A missing required key or a wrong value type
        /// throws instead, and both callers catch that.
        /// </summary>
        Notification ParseNotification(Dictionary<string, object> djson)
        {
            string identifier = (string)djson["_id"];

            if (this.alreadySeenNotifications.Contains(identifier))
                return null;

            Notification notification = new Notification()
            {
                identifier = identifier,
            };
            // "appear_after" is a list of trigger strings. "actions" is the object form that
            // SaveNotifications writes, and it carries the saved counters.
            if (djson.ContainsKey("appear_after"))
            {
                var arr = (IList)djson["appear_after"];
                notification.actions = new List<ClientAction>();
                foreach (var item in arr)
                {
                    string name = (string)item;
                    int attemptCount = 0;
                    // A numeric suffix after the last underscore is split off as the count:
                    // "level_done_3" gives name "level_done" and attemptCount 3. In "level_done"
                    // the suffix "done" fails to convert, so the whole string stays the name and
                    // the count is 0, which makes it due on its first call.
                    int p = name.LastIndexOf("_");
                    if (p != -1)
                    {
                        string nb = name.Substring(p + 1);
                        try
                        {
                            attemptCount = Convert.ToInt32(nb);
                            name = name.Substring(0, p);
                        }
                        catch
                        {
                        }
                    }
                    ClientAction action = new ClientAction()
                    {
                        name = name,
                        attemptCount = attemptCount,
                    };
                    notification.actions.Add(action);
                }
                // A message with no triggers could never be chosen by TryShowAlert, so it is
                // dropped.
                if (notification.actions.Count == 0)
                {
                    return null;
                }
            }
            else
            {
                var arr = (IList)djson["actions"];
                notification.actions = new List<ClientAction>();
                foreach (var item in arr)
                {
                    var adict = item as Dictionary<string, object>;
                    if (adict == null)
                        continue;
                    string name = (string)adict["name"];
                    int launchCount = 0, currentLaunchCount = 0;
                    // Both counters are restored, so progress survives a restart. If "launchCount"
                    // is missing, both stay 0. If only "currentLaunchCount" is missing,
                    // launchCount is kept and the current count stays 0.
                    try
                    {
                        launchCount = Convert.ToInt32(adict["launchCount"]);
                        currentLaunchCount = Convert.ToInt32(adict["currentLaunchCount"]);
                    }
                    catch
                    {
                    }
                    ClientAction action = new ClientAction()
                    {
                        name = name,
                        attemptCount = launchCount,
                        currentAttemptCount = currentLaunchCount,
                    };
                    notification.actions.Add(action);
                }
            
                if (notification.actions.Count == 0)
                {
                    return null;
                }
            }

            // Both button objects are required, and a missing key throws. A null title rejects the
            // message, while a missing okAction stays null.
            var okButton = djson["ok_button"] as Dictionary<string, object>;
            notification.okTitle = (string)okButton["title"];
            notification.okAction = (string)okButton["action"];

            if (notification.okTitle == null)
            {
                return null;
            }
            var cancelButton = djson["cancel_button"] as Dictionary<string, object>;
            notification.cancelTitle = (string)cancelButton["title"];

            if (notification.cancelTitle == null)
            {
                return null;
            }
            
            // Title and text are optional and default to empty strings.
            notification.title = (string)djson.GetOrElse("title");
            if (notification.title == null)
                notification.title = string.Empty;

            notification.text = (string)djson.GetOrElse("text");
            if (notification.text == null)
                notification.text = string.Empty;

            string urlt;
            bool deviceSpecified;
            // AnalyzeURL returns the rewritten URL in urlt, and okAction is replaced by it in
            // every case. Only a device-specific app link is checked: if that app is installed the
            // offer is skipped, otherwise its name is kept so TryShowAlert can open the store
            // page.
            AppIds.AppInfo info = AppFinder.AnalyzeURL(notification.okAction, out urlt, out deviceSpecified);
            if ((info != null) && deviceSpecified)
            {
                if (info.IsAppInstalled)
                {
                    return null;
                }
                notification.appTitle = info.name;
            }
            notification.okAction = urlt;

            return notification;
        }
        
        /// <summary>
        /// Writes every message in the "actions" form with both counters. appTitle is not written,
        /// so after a reload it is set only if AnalyzeURL again reports a device-specific app for
        /// the stored URL.
        /// </summary>
        void SaveNotifications()
        {
            var arr = new List<Dictionary<string, object>>();
            foreach (var notification in this.notifications)
            {
                var actions = new List<Dictionary<string, object>>();
                foreach (var action in notification.actions)
                {
                    actions.Add(new Dictionary<string, object> {
                        {"name", action.name},
                        {"launchCount", action.attemptCount},
                        {"currentLaunchCount", action.currentAttemptCount},
                    });
                }
                var notificationd = new Dictionary<string, object> {
                    {"_id", notification.identifier},
                    {"title", notification.title},
                    {"text", notification.text},
                    {"actions", actions},
                    {"ok_button", new Dictionary<string, object> {
                        {"title", notification.okTitle},
                        {"action", notification.okAction},
                    }},
                    {"cancel_button", new Dictionary<string, object> {
                        {"title", notification.cancelTitle},
                    }},
                };
                arr.Add(notificationd);
            }
            
            var data = new Dictionary<string, object> {
                {"notifications", arr},
            };
            string str = Json.Serialize(data);
            if (str == null)
            {
                Debug.Log("ServerNotificationCenter: can't pack notifications");
                return;
            }
            string path = Path.Combine(Application.temporaryCachePath, notificationsFileName);
            Utils.WriteAllTextSafe(path, str);
        }

        
        void RequestNotifications()
        {
            // The same name serves as the server path and the cache file name. NotModified is
            // accepted too, because the copy already at path is then read as current.
            string url = "active-message-"+this.applicationIdentifier;
            var uri = new Uri(this.serverURL + "/" + url);
            string path = Path.Combine(Application.temporaryCachePath, url);
            DownloadFile.LoadWithEtag(uri, path, (status) =>
            {
                if (status == DownloadFile.DownloadStatus.NewVersion || status == DownloadFile.DownloadStatus.NotModified)
                {
                    string str = Utils.ReadAllTextSafe(path);
                    if (str == null)
                    {
                        Debug.Log("ServerNotificationCenter: can't load active notification identifier");
                        return;
                    }
                    var root = Json.Deserialize(str) as Dictionary<string, object>;
                    if (root == null)
                    {
                        Debug.Log("ServerNotificationCenter: can't parse active notification identifier\n" + str);
                        return;
                    }
                    object arr;
                    // "current_ids" lists the ids the server treats as active.
                    bool containsArray = root.TryGetValue("current_ids", out arr);
                    if (containsArray)
                    {
                        var resarr = (IList)arr;
                        foreach (object item in resarr)
                        {
                            string sid = (string)item;
                            if (!string.IsNullOrEmpty(sid))
                            {
                                // Only ids that are neither loaded nor shown are fetched. Each
                                // accepted one is appended later by LoadNotification, from its own
                                // download callback.
                                if (this.notifications.Find( (x)=>{return x.identifier == sid;} ) == null &&
                                    !this.alreadySeenNotifications.Contains(sid))
                                {
                                    this.DownloadNotification(sid);
                                }
                            }
                        }
                    }
                    // A missing "current_ids" is only logged. An empty list simply downloads
                    // nothing.
                    if (!containsArray)
                    {
                        Debug.Log("ServerNotificationCenter: wrong active notification identifier\n" + str);
                        return;
                    }
                }
                else
                    Debug.Log("ServerNotificationCenter: can't load active notification identifier from server " + status + "\n" + uri + "\n" + path);
            }, stopIfNotWiFi: false);
        }

        void DownloadNotification(string notificationIdentifier)
        {
            var uri = new Uri(this.serverURL + "/" + notificationIdentifier);
            string path = Path.Combine(Application.temporaryCachePath, "action-"+notificationIdentifier);
            DownloadFile.LoadWithEtag(uri, path, (status) =>
            {
                // Only a new download is parsed. On NotModified the existing "action-" file is not
                // read again.
                if (status == DownloadFile.DownloadStatus.NewVersion)
                {
                    this.LoadNotification(notificationIdentifier);
                }
                else if (status != DownloadFile.DownloadStatus.NotModified)
                    Debug.Log("ServerNotificationCenter: can't load notification from server " + status + "\n" + uri + "\n" + path);
            }, stopIfNotWiFi: false);
        }

        /// <summary>
        /// Set only inside the answer callback, so once the user answers any alert, TryShowAlert
        /// returns false for the rest of this instance's life.
        /// </summary>
        bool alreadyShow = false;

        /// <summary>
        /// Returns true only when the handler was called for a due message.
        /// </summary>
        public bool TryShowAlert(string identifier, NotificationAction handler)
        {
            if (alreadyShow)
                return false;

            if (this.notifications == null)
                return false;
            
            // I'd like to compare all the actions and go with better...
            // But this is sort of crunch and should never happen.
            Notification notificationToShow = null;
            for (int i = 0; i < this.notifications.Count; ++i)
            {
                var notification = notifications[i];

                // Only the first trigger with this name in each message is counted.
                var action = notification.actions.Find( (y)=>{ return y.name == identifier;} );
                if (action == null)
                    continue;

                action.currentAttemptCount++;
                // The list is saved for each match, so the counts persist across restarts even
                // when nothing is shown.
                this.SaveNotifications();

                // Only the first eligible notification in list order is chosen, but every
                // notification listening for this action still gets its counter bumped. A
                // notification with attemptCount 3 shows on the third matching call. One already
                // shown and still awaiting its answer is not chosen again.
                if (action.attemptCount <= action.currentAttemptCount && notificationToShow == null &&
                    !this.alreadySeenNotifications.Contains(notification.identifier))
                {
                    notificationToShow = notification;
                }
            }

            if (notificationToShow == null)
                return false;

            // Title and text go through Localization, while the button titles are passed as
            // stored.
            handler(identifier, Localization.Localize(notificationToShow.title), Localization.Localize(notificationToShow.text),
                notificationToShow.okTitle, notificationToShow.cancelTitle, who =>
            {
                // Only the OK button opens anything; any other name just closes the message.
                if (who == "ButtonOk")
                {
                    Metrics.Analytics.LogEvent(
                        "ServerNotification", "OpenURL", notificationToShow.okAction, false);
                    string appId = null;
                    // When the offer names an app that AppIds can map to a bundle id, the store
                    // page is opened for it, with the message id as sender. Otherwise the URL is
                    // opened directly.
                    if (!string.IsNullOrEmpty(notificationToShow.appTitle))
                        appId = AppIds.BundleIDByName(notificationToShow.appTitle);
                    if (string.IsNullOrEmpty(appId))
                        Application.OpenURL(notificationToShow.okAction);
                    else
                        Market.OpenMarket(appId, force: true,
                            srcApp: AppIdentifier.ApplicationIdentifier,
                            sender: "sn-" + notificationToShow.identifier);
                }
                
                // Any answer, OK or not, removes the message from the list and saves it.
                alreadyShow = true;
                this.notifications.Remove(notificationToShow);
                this.SaveNotifications();
            });

            // The id is recorded as shown right after the handler is called, whether or not the
            // user has answered yet. On the next load, ParseNotification drops the message even if
            // it was never removed.
            this.UpdateAlreadySeenNotifications(notificationToShow.identifier);
            return true;
        }
    }
}
