/*
 * Drives the nag screen through a PanelManager built by NagScene.Build, optionally backed by a
 * NagProvider read from a test JSON file. The tests check row content, layout sizes, button
 * labels, and the purchase, restore and back flows, the last three through the Output log.
 * Billing's paid flags and prices, InfoState.infoFade and the Screen size persist between tests,
 * so Dispose and a finally block put them back.
 */
using System.IO;
using System.Linq;
using Evrerel;
using Evrerel.Interface;
using Evrerel.Sky;
using Evrerel.StarWalk;
using UnityEngine;
using Xunit;

public class NagTests : Scene
{
    const string Unlock = "SWStore.Unlock";
    const string UnlockAll = "SWStore.UnlockAndSkypack";

    PanelManager panels;
    NagScreen nag;

    /// <summary>
    /// The provider is swapped before the panel opens, so the rows built on opening come from that
    /// file. Frames(1) runs one frame before any assert.
    /// </summary>
    void Open(string nagFile = null)
    {
        panels = NagScene.Build();
        if (nagFile != null)
        {
            SkyCore.interfaceScript.nagProvider = new NagProvider(nagFile);
        }
        panels.Open(PanelType.NagScreen);
        nag = panels.GetChild<NagScreen>("NagScreen");
        Frames(1);
    }

    void Tap(string path)
    {
        panels.GetChild<Button>(path).OnClick(new Vector2());
    }

    /// <summary>
    /// Index 1 maps to the part2 button. Any other index maps to the part3 button.
    /// </summary>
    string ButtonText(int index)
    {
        return nag.GetChild<TextButton>(index == 1 ? "Buttons/part2/Button1" : "Buttons/part3/Button2").Text;
    }

    NagListItemWithCheckmarks[] Rows()
    {
        return nag.list.transform.Cast<Transform>().Select(t => t.GetComponent<NagListItemWithCheckmarks>()).ToArray();
    }

    /// <summary>
    /// Flattens a row to title|checkmark1 shown|checkmark2 shown|icon child count|height, for
    /// example "No ads|True|True|1|64".
    /// </summary>
    static string Row(NagListItemWithCheckmarks row)
    {
        return row.Title.Text + "|" + row.CheckMark1.gameObject.activeSelf + "|" + row.CheckMark2.gameObject.activeSelf
            + "|" + row.Icon.transform.childCount + "|" + row.size.y;
    }

    /// <summary>
    /// Closes the screen only if a test left it open, then clears the paid flag and price of both
    /// products so purchase state cannot leak into the next test.
    /// </summary>
    public override void Dispose()
    {
        if (panels != null && panels.IsOpen(PanelType.NagScreen))
        {
            panels.Close(PanelType.NagScreen);
        }
        foreach (var id in new[] { Unlock, UnlockAll })
        {
            Billing.Instance.SetPaid(id, false);
            Billing.Instance.SetPrice(id, null);
        }
        InfoState.infoFade = 0;
        base.Dispose();
    }

    [Fact]
    public void ShowsTheFeatureTableAndBuyButtons()
    {
        Open();
        Assert.Equal("Unlock Full Version", nag.GetChild<SpriteText>("NavigationBar/Title").Text);
        Assert.Equal("Restore", nag.GetChild<SpriteText>("NavigationBar/RestoreButton/RestoreTextNormal").Text);
        var rows = Rows();
        Assert.Equal(4, rows.Length);
        // The default table has 4 rows of 64, which fill the list's 256 height exactly.
        Assert.Equal("No ads|True|True|1|64", Row(rows[0]));
        Assert.Equal("Sky pack|False|True|1|64", Row(rows[3]));
        var w = rows[0].size.x;
        // The three parts tile each row as (width, left edge) pairs: the title half, then two
        // quarter columns. With w = 400 that gives 200 at 0, 100 at 200 and 100 at 300.
        Assert.Equal(new[] { w / 2, 0, w / 4, w / 2, w / 4, w * 3 / 4 }, new[] { rows[0].Part1, rows[0].Part2, rows[0].Part3 }.SelectMany(p => new[] { p.size.x, p.BorderMin.x }));
        Assert.Equal(256, nag.list.size.y);
        Assert.Equal(0x4C / 255f, rows[0].CheckMark1.color.r);
        Assert.Equal(new[] { "Buy", "Buy" }, new[] { ButtonText(1), ButtonText(2) });
    }

    [Fact]
    public void RowsFollowTheProviderItems()
    {
        // Both values in "checked" are read the same way, whether written as 1/0 or true/false. A
        // known title key is shown translated. An unknown key is shown as written, and its missing
        // icon leaves the icon with no child. Two rows share the same 256 list height, so each row
        // is 128.
        var file = Path.Combine(TempDir(), "nag.json");
        File.WriteAllText(file, @"{ ""items"": [
            { ""title"": ""NAG_FEATURE_NO_ADS"", ""icon"": ""NagIcons/NoAds"", ""checked"": [1, 0] },
            { ""title"": ""NO_SUCH_KEY"", ""icon"": ""NagIcons/Missing"", ""checked"": [false, true] } ] }");
        Open(file);
        var rows = Rows();
        Assert.Equal(2, rows.Length);
        Assert.Equal("No ads|True|False|1|128", Row(rows[0]));
        Assert.Equal("NO_SUCH_KEY|False|True|0|128", Row(rows[1]));
    }

    [Fact]
    public void ButtonsShowThePriceOnceKnown()
    {
        // A price known before opening replaces "Buy" on the first button. A price set while the
        // screen is open updates the second button without reopening.
        Billing.Instance.SetPrice(Unlock, "$2.99");
        Open();
        Assert.Equal(new[] { "$2.99", "Buy" }, new[] { ButtonText(1), ButtonText(2) });
        Billing.Instance.SetPrice(UnlockAll, "$4.99");
        Assert.Equal("$4.99", ButtonText(2));
    }

    [Fact]
    public void APaidPurchaseShowsTheAlertThenCloses()
    {
        // An unpaid purchase logs only the click and opens no alert. Once the item is paid, the
        // same tap logs completion and opens the alert one frame later. After OK, the nag stays
        // open for one more frame, then closes and sets infoFade to 1.
        Open();
        Tap("NagScreen/Buttons/part2/Button1");
        Assert.Contains("Billing: purchase SWStore.Unlock was not paid", Output);
        Assert.Contains("Flurry: logEvent(Nag Unlock Click, {ItemId=SWStore.Unlock})", Output);
        Frames(1);
        Assert.False(panels.IsOpen(PanelType.AlertOk));

        Billing.Instance.SetPaid(Unlock, true);
        Tap("NagScreen/Buttons/part2/Button1");
        Assert.Contains("Flurry: logEvent(Nag Unlock Complete, {ItemId=SWStore.Unlock})", Output);
        Frames(1);
        Assert.True(panels.IsOpen(PanelType.AlertOk));
        Assert.Equal("Congratulations!", panels.GetChild<SpriteText>("AlertOk/Title").Text);
        Assert.Contains("Flurry: logEvent(Unlocked from nagscreen)", Output);

        Frames(1);
        Tap("AlertOk/OkButton");
        Assert.True(panels.IsOpen(PanelType.NagScreen));
        Frames(1);
        Assert.False(panels.IsOpen(PanelType.NagScreen));
        Assert.Equal(1, InfoState.infoFade);
    }

    [Fact]
    public void ARestoreThatChangesTheStateShowsTheAlert()
    {
        Open();
        // Restoring with nothing paid logs 0 items and opens no alert. With UnlockAll paid, a
        // restore reports that product's completion and opens the alert.
        Tap("NagScreen/NavigationBar/RestoreButton");
        Assert.Contains("AudioSource: playing Click\nBilling: restore 0 items", Output);
        Frames(1);
        Assert.False(panels.IsOpen(PanelType.AlertOk));

        Billing.Instance.SetPaid(UnlockAll, true);
        Tap("NagScreen/NavigationBar/RestoreButton");
        Frames(1);
        Assert.Contains("Flurry: logEvent(Nag Unlock Complete, {ItemId=SWStore.UnlockAndSkypack})", Output);
        Assert.True(panels.IsOpen(PanelType.AlertOk));
    }

    [Fact]
    public void BackButtonAndBackKeyCloseTheScreen()
    {
        Open();
        // The back button closes the screen at once. Escape with the screen closed leaves infoFade
        // at 0 and plays no second click. Escape with the screen open closes it after a frame.
        Tap("NagScreen/NavigationBar/BackButton");
        Assert.False(panels.IsOpen(PanelType.NagScreen));
        Assert.Equal(1, InfoState.infoFade);
        Assert.Contains("AudioSource: playing Click", Output);

        InfoState.infoFade = 0;
        EngineHost.PressKey(KeyCode.Escape);
        Frames(1);
        Assert.Equal(0, InfoState.infoFade);
        // Splitting on the phrase and skipping the first piece leaves one piece per occurrence, so
        // Single means exactly one click was played.
        Assert.Single(Output.Split("playing Click").Skip(1));

        panels.Open(PanelType.NagScreen);
        EngineHost.PressKey(KeyCode.Escape);
        Frames(1);
        Assert.False(panels.IsOpen(PanelType.NagScreen));
        Assert.Equal(1, InfoState.infoFade);
    }

    [Fact]
    public void TheListTakesTheShorterSideAndNeverGoesUnderTheBar()
    {
        Open();
        try
        {
            // At dpi 160 the list is 616 tall in both orientations, and each of the 4 rows is 154.
            // Portrait 720x1280 gives an indent of (1280-616-60)/2 = 302. Landscape uses 44. The
            // buttons sit at list height plus indent. The finally block restores 1280x720 at dpi
            // 320 for the later tests.
            Screen.dpi = 160;
            foreach (var size in new[] { new Vector2(720, 1280), new Vector2(1280, 720) })
            {
                Screen.width = (int)size.x;
                Screen.height = (int)size.y;
                panels.Layout(null);
                float indent = size.y > size.x ? (1280 - 616 - 60) / 2 : 44;
                Assert.Equal(616, nag.list.size.y);
                Assert.Equal(616, nag.listClippingPanel.DesignSize.y);
                Assert.Equal(indent, nag.list.BorderMax.y);
                Assert.Equal(616 + indent, nag.buttons.BorderMax.y);
                Assert.Equal(154, Rows()[0].size.y);
            }
        }
        finally
        {
            Screen.width = 1280;
            Screen.height = 720;
            Screen.dpi = 320;
        }
    }
}
