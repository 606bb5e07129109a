// Stand-in for the Unity engine's value types, assets and services (Vector2, Rect, Color, Mathf,
// Screen, Input, Debug, Application, Resources, audio): only what the scripts call. The host
// sets the screen and the application's settings, and registers resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator /(Vector2 v, float d)
        {
            return new Vector2(v.x / d, v.y / d);
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public override string ToString()
        {
            return string.Format("(x:{0}, y:{1}, width:{2}, height:{3})", x, y, width, height);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf
    {
        public static float Min(float a, float b)
        {
            return Math.Min(a, b);
        }

        public static float Max(float a, float b)
        {
            return Math.Max(a, b);
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; } = 320;
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        /// <summary>
        /// True during the frame in which the host pressed the key.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }
    }

    /// <summary>
    /// Writes to standard output; the log writer stand-in listens to every line.
    /// </summary>
    public static class Debug
    {
        internal static event Action<string> LineLogged;

        public static void Log(object message)
        {
            Write(Convert.ToString(message));
        }

        public static void LogError(object message)
        {
            Write("Error: " + message);
        }

        static void Write(string line)
        {
            Console.WriteLine(line);
            LineLogged?.Invoke(line);
        }
    }

    /// <summary>
    /// The player's settings: the data folder is the program's own, the rest follows the entry
    /// program's name and version unless the host sets them.
    /// </summary>
    public static class Application
    {
        static readonly AssemblyName entry = (Assembly.GetEntryAssembly() ?? typeof(Application).Assembly).GetName();

        public static string productName { get; set; } = entry.Name;
        public static string identifier { get; set; } = "local." + entry.Name;
        public static string version { get; set; } = entry.Version.ToString(3);
        public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');
        static string persistentData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), entry.Name);

        /// <summary>
        /// Made on first use, as the engine makes it before the scripts run.
        /// </summary>
        public static string persistentDataPath
        {
            get { return Directory.CreateDirectory(persistentData).FullName; }
            set { persistentData = value; }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }
    }

    /// <summary>
    /// What a built player holds in its Resources folders: the host registers each asset.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();

        public static void Register(string path, Object asset)
        {
            asset.name = Path.GetFileName(path);
            registry[path] = asset;
        }

        public static Object Load(string path)
        {
            Object asset;
            return path != null && registry.TryGetValue(path, out asset) ? asset : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        public static void UnloadAsset(Object asset)
        {
            Console.WriteLine("Resources.UnloadAsset: " + asset);
        }
    }

    public class Material : Object
    {
    }

    public class Mesh : Object
    {
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("AudioSource: playing " + clip);
        }
    }
}
