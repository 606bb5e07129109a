/*
 * Checks that JsonMenuProvider builds a menu from a JSON file, picking the top-level object named
 * by the market argument, keeping sections and items in file order, and turning each item's
 * onClick into an action run against an IMenu. RecordingMenu logs every IMenu call as one string,
 * so a test can compare the exact order of the actions it fired. File writes the JSON to disk and
 * hands the path to the provider.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Evrerel.Interface.Menu;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Stands in for the real menu: each call appends its method name and argument to calls, in
    /// order, so a list equality checks which actions ran and in what sequence.
    /// </summary>
    class RecordingMenu : IMenu
    {
        public readonly List<string> calls = new List<string>();

        public void OpenItem(string name)
        {
            calls.Add("OpenItem " + name);
        }

        public void OpenMarket(string path)
        {
            calls.Add("OpenMarket " + path);
        }

        public void Share()
        {
            calls.Add("Share");
        }
    }

    /// <summary>
    /// Each call creates a new temp subdirectory, so tests never overwrite one another's menu.json.
    /// </summary>
    static string File(string json)
    {
        var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "menu.json");
        System.IO.File.WriteAllText(path, json);
        return path;
    }

    [Fact]
    public void BuildsTheMarketsMenuFromTheShippedFile()
    {
        // Reads the menu.json that ships beside the tests and selects its "google" entry. That
        // entry has 2 sections and 5 items in total.
        var menu = new JsonMenuProvider("menu.json", "google").GetMenu();
        Assert.Equal(2, menu.SectionsNumber);
        Assert.Equal("MENU_SKY", menu.GetSection(0).Title);
        Assert.Equal(5, menu.TotalItemsNumber);
        var settings = menu.GetItem(0, 0);
        Assert.Equal(new[] { "Settings", "MenuIcons/Settings", "MenuButton" }, new[] { settings.Text, settings.Icon, settings.Button });
        var recorder = new RecordingMenu();
        settings.Action(recorder);
        Assert.Equal(new[] { "OpenItem Settings" }, recorder.calls);
    }

    [Fact]
    public void ItemsKeepTheFilesOrderAndTheirActions()
    {
        // "Z" comes before "A" here, so the asserts check that file order is kept rather than
        // sorted order. Item "a" has no onClick, so both its Action and its Button are null. Share
        // receives no parameter, so its "ignored" param never shows up in the recorded call.
        var path = File(@"{ ""m"": {
            ""Z"": { ""b"": { ""onClick"": { ""action"": ""OpenMarket"", ""param"": ""store/x"" } }, ""a"": { ""icon"": ""i"" } },
            ""A"": { ""s"": { ""onClick"": { ""action"": ""Share"", ""param"": ""ignored"" } }, ""o"": { ""onClick"": { ""action"": ""OpenItem"", ""param"": ""Help"" } } } } }");
        var menu = new JsonMenuProvider(path, "m").GetMenu();
        Assert.Equal("Z", menu.GetSection(0).Title);
        Assert.Equal("b", menu.GetItem(0, 0).Text);
        Assert.Null(menu.GetItem(0, 1).Action);
        Assert.Null(menu.GetItem(0, 1).Button);
        Assert.Equal(4, menu.TotalItemsNumber);

        var recorder = new RecordingMenu();
        menu.GetItem(0, 0).Action(recorder);
        menu.GetItem(1, 0).Action(recorder);
        menu.GetItem(1, 1).Action(recorder);
        Assert.Equal(new[] { "OpenMarket store/x", "Share", "OpenItem Help" }, recorder.calls);
    }

    [Fact]
    public void AnUnknownActionOrMarketAbortsTheLoad()
    {
        var path = File(@"{ ""m"": { ""S"": { ""x"": { ""onClick"": { ""action"": ""Launch"" } } } } }");
        // The constructor throws, not GetMenu, so a bad action stops the load before any menu
        // exists. A market name missing from the file surfaces as KeyNotFoundException.
        var error = Assert.Throws<InvalidOperationException>(() => new JsonMenuProvider(path, "m"));
        Assert.Equal("Wrong action 'Launch' for menu definition", error.Message);
        Assert.Throws<KeyNotFoundException>(() => new JsonMenuProvider(path, "other"));
    }
}
