using System;
using System.IO;
using UnityEngine;

namespace Evrerel
{
    public static class Utils
    {
        public static string persistentDataPath
        {
            get { return Application.persistentDataPath; }
        }

        /// <summary>
        /// Null when it cannot tell, as for a URL. Otherwise true when the file is there; when it
        /// is not, or the check fails, onError is called and the answer is false.
        /// </summary>
        public static bool? IsFileExists(string path, Action onError)
        {
            try
            {
                if (path.Contains("://"))
                {
                    return null;
                }
                if (File.Exists(path))
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Utils.IsFileExists: " + path + " " + e.Message);
            }
            onError();
            return false;
        }

        /// <summary>
        /// A local path becomes a file:// URL for WWW; a URL stays as it is.
        /// </summary>
        public static string AddAssetBundlePrefix(string path)
        {
            return path.Contains("://") ? path : new Uri(Path.GetFullPath(path)).AbsoluteUri;
        }

        /// <summary>
        /// The file's text, or null when it cannot be read.
        /// </summary>
        public static string LoadTextFromStreamingAssets(string path)
        {
            try
            {
                return File.ReadAllText(path);
            }
            catch (Exception e)
            {
                Debug.LogError("Utils.LoadTextFromStreamingAssets: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Screen pixels per design unit: one at 160 dots per inch, never less.
        /// </summary>
        public static float PixelScale()
        {
            return Mathf.Max(1, Screen.dpi / 160);
        }
    }
}
