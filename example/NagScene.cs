// The engine's part for the upgrade screen: what the scene and the built player's resources
// would hold. The tests build the same scene.
using Evrerel;
using Evrerel.Interface;
using Evrerel.StarWalk;
using UnityEngine;

public static class NagScene
{
    /// <summary>
    /// Build gives each of these paths an empty object under the inactive Prefabs holder, so a load
    /// of any of them finds an object.
    /// </summary>
    public static readonly string[] Icons = { "NagIcons/NoAds", "NagIcons/AllObjects", "NagIcons/Satellites", "NagIcons/SkyPack" };

    /// <summary>
    /// Builds the scene inactive, as a loaded scene is whole before anything wakes, then
    /// activates it and returns its PanelManager.
    /// </summary>
    public static PanelManager Build()
    {
        var interfaceObject = new GameObject("Interface");
        interfaceObject.AddComponent<InterfaceScript>();
        interfaceObject.AddComponent<HardwareInputManager>();

        var prefabs = new GameObject("Prefabs");
        // Prefabs stays inactive, so the icon placeholders and the row template under it are never
        // active in the hierarchy and are never woken.
        prefabs.SetActive(false);
        foreach (var icon in Icons)
        {
            var placeholder = new GameObject();
            placeholder.transform.parent = prefabs.transform;
            Resources.Register(icon, placeholder);
        }
        Resources.Register("Sounds/Click", new AudioClip());

        // This is the row template that NagList receives as prefabWithCheckers, and PrintNag later
        // reads these same fields (Part1 to Part3 and the check marks) from each listed row.
        var row = Add<NagListItemWithCheckmarks>("NagRow", prefabs.transform);
        row.Part1 = Add<Control>("Part1", row.transform);
        row.Part2 = Add<Control>("Part2", row.transform);
        row.Part3 = Add<Control>("Part3", row.transform);
        row.Icon = Add<Control>("Icon", row.Part1.transform);
        row.Title = Add<SpriteText>("Title", row.Part1.transform);
        row.Title.colorKey = "NagTitle";
        row.CheckMark1 = Add<Sprite>("CheckMark1", row.Part2.transform);
        row.CheckMark2 = Add<Sprite>("CheckMark2", row.Part3.transform);
        row.CheckMark1.colorKey = row.CheckMark2.colorKey = "NagCheckMark";

        var root = new GameObject("PanelManager");
        // With root inactive, fields such as navigationBar and list are all assigned before
        // root.SetActive(true) wakes any component that reads them.
        root.SetActive(false);
        var panelManager = root.AddComponent<PanelManager>();

        // Panels are named by their PanelType text, and NagJob's tap paths and PrintNag's
        // t.ToString() lookups depend on those names.
        var nag = Add<NagScreen>(PanelType.NagScreen.ToString(), root.transform);
        // Its own flag stays false, so activating root leaves this panel hidden until NagJob opens
        // it through the PanelManager.
        nag.gameObject.SetActive(false);
        nag.navigationBar = Add<NavigationBar>("NavigationBar", nag.transform);
        nag.navigationBar.DesignSize.y = 44;
        Add<Button>("BackButton", nag.navigationBar.transform);
        Add<SpriteText>("Title", nag.navigationBar.transform);
        var restore = Add<Button>("RestoreButton", nag.navigationBar.transform);
        Add<SpriteText>("RestoreTextNormal", restore.transform);
        Add<SpriteText>("RestoreTextPressed", restore.transform);
        nag.listClippingPanel = Add<ClippingPanel>("ListClip", nag.transform);
        nag.list = Add<NagList>("List", nag.listClippingPanel.transform);
        nag.list.prefabWithCheckers = row.gameObject;
        nag.buttons = Add<Control>("Buttons", nag.transform);
        nag.buttons.DesignSize.y = 60;
        // The part2 and part3 wrappers give the buttons the paths Buttons/part2/Button1 and
        // Buttons/part3/Button2, which NagJob and PrintNag use.
        Add<TextButton>("Button1", Add<Control>("part2", nag.buttons.transform).transform);
        Add<TextButton>("Button2", Add<Control>("part3", nag.buttons.transform).transform);

        var alert = Add<Panel>(PanelType.AlertOk.ToString(), root.transform);
        alert.gameObject.SetActive(false);
        Add<SpriteText>("Title", alert.transform);
        Add<SpriteText>("Text", alert.transform);
        Add<Button>("OkButton", alert.transform);

        root.SetActive(true);
        return panelManager;
    }

    /// <summary>
    /// The child is placed under parent before T is added, so the component is attached with its
    /// hierarchy already in place.
    /// </summary>
    static T Add<T>(string name, Transform parent) where T : Control
    {
        var child = new GameObject(name);
        child.transform.parent = parent;
        return child.AddComponent<T>();
    }
}
