using System.Collections.Generic;
using System.IO;
using MiniJSON;
using UnityEngine;

namespace Evrerel
{
    /// <summary>
    /// Texts from StreamingAssets/strings.json, an object of tables, each mapping keys to texts.
    /// </summary>
    public static class Localization
    {
        private const string DefaultTable = "main";

        private static Dictionary<string, object> tables;

        /// <summary>
        /// A key that the table does not hold gives the key itself.
        /// </summary>
        public static string Localize(string key, string table = DefaultTable)
        {
            if (tables == null)
            {
                var text = Utils.LoadTextFromStreamingAssets(Path.Combine(Application.streamingAssetsPath, "strings.json"));
                tables = Json.Deserialize(text) as Dictionary<string, object> ?? new Dictionary<string, object>();
            }
            var texts = tables.GetOrElse(table) as Dictionary<string, object>;
            return (texts != null ? texts.GetOrElse(key) as string : null) ?? key;
        }
    }
}
