using System.Collections.Generic;
using System.Globalization;
using System.IO;
using MiniJSON;
using UnityEngine;

namespace Evrerel
{
    /// <summary>
    /// The app's colours from StreamingAssets/colors.json, an object of keys and "#RRGGBB" or
    /// "#RRGGBBAA" values.
    /// </summary>
    public class Styles
    {
        private static Styles instance;

        private readonly Dictionary<string, object> colors;

        private Styles()
        {
            var text = Utils.LoadTextFromStreamingAssets(Path.Combine(Application.streamingAssetsPath, "colors.json"));
            colors = Json.Deserialize(text) as Dictionary<string, object> ?? new Dictionary<string, object>();
        }

        public static Styles Instance
        {
            get { return instance ?? (instance = new Styles()); }
        }

        /// <summary>
        /// A key that is not in the file logs an error and gives white.
        /// </summary>
        public Color ColorByKey(string key)
        {
            var hex = colors.GetOrElse(key) as string;
            if (hex == null)
            {
                Debug.LogError("Styles: no colour " + key);
                return new Color(1, 1, 1);
            }
            var rgba = uint.Parse(hex.TrimStart('#').PadRight(8, 'F'), NumberStyles.HexNumber);
            return new Color((rgba >> 24) / 255f, (rgba >> 16 & 0xFF) / 255f, (rgba >> 8 & 0xFF) / 255f, (rgba & 0xFF) / 255f);
        }
    }
}
