/*
 * RectsManager keeps named lists of RectInfo that are cleared once the camera renders a frame.
 * Logger.WriteLogs copies Debug output to log.txt under persistentDataPath while it is on, and
 * logs a line only when its value actually changes.
 */
using System.IO;
using Evrerel.Interface;
using UnityEngine;
using Xunit;

public class RectsTests : Scene
{
    [Fact]
    public void RectsLastUntilTheCameraRenders()
    {
        var rects = new GameObject("Main Camera").AddComponent<RectsManager>();
        rects.AddRect("glow", new Rect(1, 2, 3, 4), 0.5f);
        // A name that was never added returns null, not an empty list.
        Assert.Null(rects.GetRects("halo"));
        Assert.True(new RectInfo(1, 2, 3, 4, 0.5f).Equals(Assert.Single(rects.GetRects("glow"))));
        // After one frame the "glow" list still exists but is empty.
        EngineHost.Frame();
        Assert.Empty(rects.GetRects("glow"));
    }

    [Fact]
    public void RangesKeepTheirIntensityWhichTheRectDrops()
    {
        var rects = new GameObject("Main Camera").AddComponent<RectsManager>();
        // A RectInfo built without an intensity gets 1. Equals compares intensity, while casting
        // to Rect drops it, which is why the two entries differ yet give the same Rect.
        rects.AddRangeRect("halo", new[] { new RectInfo(5, 6, 7, 8), new RectInfo(5, 6, 7, 8, 0.25f) });
        var list = rects.GetRects("halo");
        Assert.Equal(new[] { 1f, 0.25f }, new[] { list[0].intensity, list[1].intensity });
        Assert.False(list[0].Equals(list[1]));
        Assert.Equal((Rect)list[0], (Rect)list[1]);
    }
}

public class LogsTests : Scene
{
    /// <summary>
    /// Captured when the test object is created, so Dispose can undo tests that point
    /// persistentDataPath at a temp directory.
    /// </summary>
    readonly string dataPath = Application.persistentDataPath;

    public override void Dispose()
    {
        Logger.WriteLogs = false;
        Application.persistentDataPath = dataPath;
        base.Dispose();
    }

    [Fact]
    public void TheLogWriterWritesWhileSwitchedOn()
    {
        Application.persistentDataPath = TempDir();
        var log = Path.Combine(Application.persistentDataPath, "log.txt");
        // Only messages logged while the flag is on reach the file. Errors get an "Error: "
        // prefix.
        Debug.Log("before");
        Logger.WriteLogs = true;
        Debug.Log("while on");
        Debug.LogError("failure");
        Logger.WriteLogs = false;
        Debug.Log("after");
        Assert.Equal("while on\nError: failure\n", File.ReadAllText(log));
    }

    [Fact]
    public void OnlyARealChangeBroadcastsTheFlagAndPath()
    {
        Logger.WriteLogs = false;
        Assert.DoesNotContain("LogWriter", Output);
        // Setting true twice logs only once, so the three assignments produce exactly two
        // LogWriter lines.
        Logger.WriteLogs = true;
        Logger.WriteLogs = true;
        Logger.WriteLogs = false;
        var path = Application.persistentDataPath + "/log.txt";
        Assert.Equal("LogWriter: enabled=True path=" + path + "\nLogWriter: enabled=False path=" + path + "\n", Output);
    }
}
