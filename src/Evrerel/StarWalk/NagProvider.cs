/*
 * Reads nag-screen rows from a JSON file in streaming assets and serves them by index. The
 * constructor expects a top-level object with an "items" array. Each item is read as a dictionary
 * with "title", "icon" (a Resources path) and "checked" (a list indexed by group). On a load,
 * parse or cast failure it logs an error and returns, leaving items null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Evrerel.StarWalk
{
    using MiniJSON;

    public class NagProvider : INagProvider
    {
        private List<Dictionary<string, object>> items;

        public NagProvider(string jsonName)
        {
            var path = Path.Combine(Application.streamingAssetsPath, jsonName);

            var jsonString = Utils.LoadTextFromStreamingAssets(path);
            if (jsonString == null)
            {
                Debug.LogError("Can't load NAG settings. File name: " + jsonName);
                return;
            }

            var jsonObject = (Dictionary<string, object>)Json.Deserialize(jsonString);
            if (null == jsonObject)
            {
                Debug.LogError("Can't parse NAG settings. File name: " + jsonName);
                return;
            }

            var jsonItems = jsonObject["items"] as List<object>;

            if (null == jsonItems)
            {
                Debug.LogError("Cant' cast NAG settings. File name: " + jsonName);
                return;
            }

            // Array elements that are not objects become null entries rather than being dropped,
            // so indices still match the JSON array.
            items = jsonItems.Select(x => x as Dictionary<string, object>).ToList();
        }

        public int Count
        {
            get { return items.Count; }
        }

        public string Title(int index)
        {
            return items[index]["title"] as string;
        }

        public GameObject IconPrefab(int index)
        {
            var icon = items[index]["icon"] as string;
            // The icon string is used as a Resources path; the result is null when nothing loads
            // or the asset is not a GameObject.
            return Resources.Load(icon) as GameObject;
        }

        public bool IsChecked(int index, int group)
        {
            var checkeds = items[index]["checked"] as List<object>;
            // Convert.ToBoolean accepts JSON true and false and also numbers, so 0 reads as
            // unchecked and 1 as checked.
            return Convert.ToBoolean(checkeds[group]);
        }
    }
}
