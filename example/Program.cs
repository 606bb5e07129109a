// The engine's part: builds what the scene would hold for a job, runs frames, and prints what
// the scripts and the stand-ins report. Usage: example JOB [ARGS...]; see README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Evrerel;
using Evrerel.Interface;
using Evrerel.Interface.Menu;
using Evrerel.StarWalk;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// The first argument picks the job and the rest are its arguments. The when guards check the
    /// count, so a known job given the wrong count falls to the default case. For example, "menu
    /// menu.json" leaves rest with one entry, so the usage line is printed and the exit code is 2.
    /// </summary>
    public static int Main(string[] args)
    {
        var rest = args.Skip(1).ToArray();
        switch (args.FirstOrDefault())
        {
            case "analytics":
                AnalyticsJob();
                return 0;
            case "bundle" when rest.Length >= 2:
                BundleJob(rest[0], rest.Skip(1).ToArray());
                return 0;
            case "menu" when rest.Length == 2:
                MenuJob(rest[0], rest[1]);
                return 0;
            case "nag":
                NagJob();
                return 0;
            case "rects":
                RectsJob();
                return 0;
            case "logs" when rest.Length >= 1:
                LogsJob(rest);
                return 0;
            default:
                Console.Error.WriteLine("usage: example analytics | bundle FILE ASSET... | menu FILE MARKET | nag | rects | logs on|off...");
                return 2;
        }
    }

    /// <summary>
    /// Runs frames until done, as the engine would, for at most ten seconds.
    /// </summary>
    public static void RunFrames(Func<bool> done)
    {
        // done is checked before each frame, so nothing runs when it is already true. The cap of
        // 10000 rounds, each with a 1 ms sleep, bounds the wait. Reaching the cap simply returns,
        // so callers learn of it only through their own state.
        for (int i = 0; i < 10000 && !done(); i++)
        {
            EngineHost.Frame();
            Thread.Sleep(1);
        }
    }

    /// <summary>
    /// Yields the words of each non-blank line of standard input, split on spaces with empty
    /// entries dropped, and echoes the line with a "&gt; " prefix first. Because it is an iterator,
    /// it reads the next line only when the loop asks for it, so each echo appears just before the
    /// output of that call.
    /// </summary>
    static IEnumerable<string[]> ReadCalls()
    {
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length > 0)
            {
                Console.WriteLine("> " + line);
                yield return words;
            }
        }
    }

    static void AnalyticsJob()
    {
        Analytics.Instance.AddAnalytics(new DebugAnalyticsComponent());
        new GameObject("Flurry").AddComponent<StarWalkFlurryScript>();
        // One frame runs before the first call, so whatever the new objects do in a frame has
        // already happened.
        EngineHost.Frame();
        foreach (var words in ReadCalls())
        {
            var rest = words.Skip(1).ToArray();
            // A trailing asparam word sets the flag and is cut from e only. rest keeps it, so
            // screen, params and error still see it. For example, "event Menu Open asparam" gives
            // e = [Menu, Open] and calls LogEvent(Menu, Open, true).
            bool asParam = rest.LastOrDefault() == "asparam";
            var e = asParam ? rest.Take(rest.Length - 1).ToArray() : rest;
            switch (words[0])
            {
                case "screen":
                    Analytics.LogScreen(string.Join(" ", rest));
                    break;
                case "event" when e.Length == 2:
                    Analytics.LogEvent(e[0], e[1], asParam);
                    break;
                case "event" when e.Length == 3:
                    Analytics.LogEvent(e[0], e[1], e[2], asParam);
                    break;
                // Four words need a last one that parses as a long, as in "event Menu Zoom In 3".
                // Otherwise no case matches and the default case reports an unknown call.
                case "event" when e.Length == 4 && long.TryParse(e[3], out var value):
                    Analytics.LogEventWithValue(e[0], e[1], e[2], value, asParam);
                    break;
                case "params" when rest.Length >= 1:
                    // Each word after the event name is split at its first '=': "b=x=y" gives key
                    // b and value x=y, and a word without '=' gives a null value. A key given
                    // twice makes ToDictionary throw, which ends the job.
                    Analytics.LogEvent(rest[0], rest.Skip(1).Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => p.ElementAtOrDefault(1)));
                    break;
                case "error":
                case "fatal":
                    Analytics.LogError(string.Join(" ", rest), words[0] == "fatal");
                    break;
                case "pause":
                case "resume":
                    EngineHost.Pause(words[0] == "pause");
                    break;
                case "quit":
                    EngineHost.Quit();
                    break;
                default:
                    Console.WriteLine("unknown call; see README.md");
                    break;
            }
            EngineHost.Frame();
        }
    }

    static void BundleJob(string file, string[] names)
    {
        // held keeps only the answers that brought an asset, in callback order. answered counts
        // every callback, null ones included, so the wait ends once every name has been answered
        // or RunFrames reaches its cap.
        var held = new List<KeyValuePair<string, IDisposable>>();
        int answered = 0;
        foreach (var name in names)
        {
            AssetLoader.LoadAssetFromBundle<Object>(file, name, (asset, bundle) =>
            {
                answered++;
                Console.WriteLine("callback " + name + ": " + Describe(asset) + ", bundle " + (bundle == null ? "null" : bundle.name));
                if (asset != null)
                {
                    held.Add(new KeyValuePair<string, IDisposable>(name, Wrap(asset, bundle)));
                }
            });
        }
        RunFrames(() => answered == names.Length);
        foreach (var resource in held)
        {
            // A generic type name such as LODSimpleResource`1 is cut at the backquote to print
            // LODSimpleResource. The three frames after each Dispose let its release print before
            // the next resource is disposed.
            Console.WriteLine("dispose " + resource.Key + " (" + resource.Value.GetType().Name.Split('`')[0] + ")");
            resource.Value.Dispose();
            for (int i = 0; i < 3; i++)
            {
                EngineHost.Frame();
            }
        }
    }

    static string Describe(Object asset)
    {
        var texture = asset as Texture2D;
        var text = asset as TextAsset;
        // The null test goes through UnityEngine.Object's ==, so a destroyed asset also prints
        // null.
        return asset == null ? "null"
            : texture != null ? "Texture2D " + asset.name + " " + texture.width + "x" + texture.height
            : text != null ? "TextAsset " + asset.name + " of " + text.text.Length + " characters"
            : asset.GetType().Name + " " + asset.name;
    }

    static IDisposable Wrap(Object asset, AssetBundle bundle)
    {
        // is Texture matches every Texture subclass, Texture2D included. Assets that are not a
        // texture, mesh or GameObject fall to LODSimpleResource.
        if (asset is Texture)
        {
            return new LODTexture((Texture)asset, null, ResourceSourceType.BUNDLE, bundle);
        }
        if (asset is Mesh)
        {
            return new LODMesh((Mesh)asset, null, ResourceSourceType.BUNDLE, bundle);
        }
        if (asset is GameObject)
        {
            return new LODGameObject((GameObject)asset, ResourceSourceType.BUNDLE, bundle);
        }
        return new LODSimpleResource<Object>(asset, null, ResourceSourceType.BUNDLE, bundle);
    }

    static void MenuJob(string file, string market)
    {
        // The listing pass finishes before any action runs, so all item lines come before the run
        // lines.
        var menu = new JsonMenuProvider(file, market).GetMenu();
        for (int s = 0; s < menu.SectionsNumber; s++)
        {
            var section = menu.GetSection(s);
            Console.WriteLine("section " + section.Title);
            for (int i = 0; i < section.ItemsNumber; i++)
            {
                var item = section.GetItem(i);
                Console.WriteLine("  item " + item.Text + " | icon " + item.Icon + " | button " + item.Button + " | action " + (item.Action != null ? "yes" : "no"));
            }
        }
        Console.WriteLine("total items " + menu.TotalItemsNumber);
        var printingMenu = new PrintingMenu();
        for (int s = 0; s < menu.SectionsNumber; s++)
        {
            for (int i = 0; i < menu.GetSection(s).ItemsNumber; i++)
            {
                // Each action receives the PrintingMenu, whose methods print the call they get
                // right after the run prefix.
                var item = menu.GetItem(s, i);
                if (item.Action != null)
                {
                    Console.Write("run " + item.Text + ": ");
                    item.Action(printingMenu);
                }
            }
        }
    }

    /// <summary>
    /// Plays the screen that shows the menu, which hands itself to each item's action.
    /// </summary>
    class PrintingMenu : IMenu
    {
        public void OpenItem(string name)
        {
            Console.WriteLine("OpenItem(" + name + ")");
        }

        public void OpenMarket(string path)
        {
            Console.WriteLine("OpenMarket(" + path + ")");
        }

        public void Share()
        {
            Console.WriteLine("Share()");
        }
    }

    static void NagJob()
    {
        var panelManager = NagScene.Build();
        panelManager.Open(PanelType.NagScreen);
        var nag = panelManager.GetChild<NagScreen>("NagScreen");
        // These are tap words mapped to the button paths NagScene builds under the PanelManager.
        // escape is handled separately as a key press.
        var taps = new Dictionary<string, string>
        {
            { "buy1", "NagScreen/Buttons/part2/Button1" },
            { "buy2", "NagScreen/Buttons/part3/Button2" },
            { "restore", "NagScreen/NavigationBar/RestoreButton" },
            { "back", "NagScreen/NavigationBar/BackButton" },
            { "ok", "AlertOk/OkButton" },
        };
        EngineHost.Frame();
        EngineHost.Frame();
        PrintNag(panelManager, nag);
        foreach (var words in ReadCalls())
        {
            string path;
            if (words[0] == "escape")
            {
                EngineHost.PressKey(KeyCode.Escape);
            }
            else if (!taps.TryGetValue(words[0], out path))
            {
                Console.WriteLine("unknown tap; see README.md");
            }
            else if (!panelManager.GetChild<Button>(path).gameObject.activeInHierarchy)
            {
                Console.WriteLine("not on screen");
            }
            else
            {
                panelManager.GetChild<Button>(path).OnClick(new Vector2(0, 0));
            }
            EngineHost.Frame();
            EngineHost.Frame();
            PrintNag(panelManager, nag);
        }
    }

    /// <summary>
    /// Prints the navigation texts, one line per list row, the two button texts with the list
    /// height, and the open panels. Each part shows as width@left border, and an icon reads copied
    /// when the row's Icon control has any child.
    /// </summary>
    static void PrintNag(PanelManager panelManager, NagScreen nag)
    {
        Console.WriteLine("title " + nag.GetChild<SpriteText>("NavigationBar/Title").Text
            + " | restore " + nag.GetChild<SpriteText>("NavigationBar/RestoreButton/RestoreTextNormal").Text);
        // Rows are the list's child transforms, read from a copy of the child list. Every child is
        // expected to carry NagListItemWithCheckmarks.
        foreach (Transform child in nag.list.transform)
        {
            var row = child.GetComponent<NagListItemWithCheckmarks>();
            Console.WriteLine("  row " + row.Title.Text + " | " + Mark(row.CheckMark1) + " | " + Mark(row.CheckMark2)
                + " | icon " + (row.Icon.transform.childCount > 0 ? "copied" : "default") + " | height " + row.size.y
                + " | parts " + string.Join(" ", new[] { row.Part1, row.Part2, row.Part3 }.Select(p => p.size.x + "@" + p.BorderMin.x)));
        }
        Console.WriteLine("buttons " + nag.GetChild<TextButton>("Buttons/part2/Button1").Text + " | " + nag.GetChild<TextButton>("Buttons/part3/Button2").Text
            + " | list height " + nag.list.size.y);
        // Only PanelType values whose panel exists under the manager are checked, since the scene
        // holds just NagScreen and AlertOk.
        var open = Enum.GetValues<PanelType>().Where(t => panelManager.GetChild<Panel>(t.ToString()) != null && panelManager.IsOpen(t));
        Console.WriteLine("open panels: " + (open.Any() ? string.Join(", ", open) : "none") + " | infoFade " + Evrerel.Sky.InfoState.infoFade);
    }

    static string Mark(Control checkMark)
    {
        // This uses activeSelf, not activeInHierarchy, so a mark reads checked by its own flag
        // even when its row or panel is hidden.
        return checkMark.gameObject.activeSelf ? "checked" : "-";
    }

    static void RectsJob()
    {
        var rects = new GameObject("Main Camera").AddComponent<RectsManager>();
        foreach (var words in ReadCalls())
        {
            // Numbers start at the third word and are parsed with the invariant culture, so 0.5
            // reads the same under any locale. If any word fails to parse, n is empty and every
            // numeric case falls to unknown call. For example, "add sky 0 0 10 5 0.5" adds Rect(0,
            // 0, 10, 5) with 0.5 under key sky.
            var parsed = words.Skip(2).Select(w => (ok: float.TryParse(w, CultureInfo.InvariantCulture, out var f), f)).ToArray();
            var n = parsed.All(p => p.ok) ? parsed.Select(p => p.f).ToArray() : new float[0];
            switch (words[0])
            {
                case "add" when n.Length == 5:
                    rects.AddRect(words[1], new Rect(n[0], n[1], n[2], n[3]), n[4]);
                    break;
                case "addrange" when n.Length == 4:
                    rects.AddRangeRect(words[1], new[] { new RectInfo(n[0], n[1], n[2], n[3]) });
                    break;
                case "addrange" when n.Length == 5:
                    rects.AddRangeRect(words[1], new[] { new RectInfo(n[0], n[1], n[2], n[3], n[4]) });
                    break;
                case "get" when words.Length == 2:
                    var list = rects.GetRects(words[1]);
                    // A null result prints as null, and the loop then walks an empty list.
                    Console.WriteLine(list == null ? "null" : list.Count + " rects");
                    foreach (var info in list ?? new List<RectInfo>())
                    {
                        Console.WriteLine("  " + (Rect)info + " intensity " + info.intensity);
                    }
                    break;
                case "frame":
                    EngineHost.Frame();
                    break;
                default:
                    Console.WriteLine("unknown call; see README.md");
                    break;
            }
        }
    }

    /// <summary>
    /// Each value sets WriteLogs (on gives true, any other word false) and then logs a line.
    /// Comparing the printed file with the values shows which lines were written under each
    /// setting.
    /// </summary>
    static void LogsJob(string[] values)
    {
        foreach (var value in values)
        {
            Logger.WriteLogs = value == "on";
            Debug.Log("WriteLogs is " + Logger.WriteLogs);
        }
        var path = Utils.persistentDataPath + "/log.txt";
        Console.WriteLine("log file " + path + ":");
        Console.Write(File.Exists(path) ? File.ReadAllText(path) : "(none)\n");
    }
}
