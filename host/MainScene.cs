// The main scene as the game finds it (objects named after the field they fill or the name the code looks up), and the test scene.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

static class MainScene
{
    /// <summary>
    /// Set by Build; until then it is null, which Watch and State test before asking for the
    /// screen.
    /// </summary>
    public static GameObject Anchor;

    // Objects are built inactive so inspector values (and --world) are in place before Awake.
    public static string Build(IEnumerable<KeyValuePair<string, string>> worldFields)
    {
        var roots = new List<GameObject>();
        // Each root is created inactive and remembered so all of them can be activated together at
        // the end.
        GameObject Root(string name) { var go = new GameObject(name); go.SetActive(false); roots.Add(go); return go; }

        var uiRoot = Root("UI Root");
        var root = uiRoot.AddComponent<UIRoot>();
        var camera = B.Obj(uiRoot, "Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<UICamera>();
        // Screens are placed under this object below the camera.
        Anchor = B.Obj(camera, "Anchor");
        BuildTransition(camera);

        var sm = Root("ScreenManager").AddComponent<ScreenManager>();
        sm.root = root;
        sm.anchor = Anchor.transform;

        var worldObj = Root("World");
        var world = worldObj.AddComponent<World>();
        worldObj.AddComponent<ServerHandler>();
        worldObj.AddComponent<ThemeManager>();
        worldObj.AddComponent<SoundManager>();
        // The show curve grows from 0.05 past 1.1 to 1 in 0.3 seconds; the hide curve rises to
        // 1.1, then shrinks to 0.05.
        worldObj.AddComponent<SlotTweenManager>().tweeners = new[]
        {
            Tween(ETweenType.window_show, new Keyframe(0, 0.05f), new Keyframe(0.2f, 1.1f), new Keyframe(0.3f, 1f)),
            Tween(ETweenType.window_hide, new Keyframe(0, 1f), new Keyframe(0.1f, 1.1f), new Keyframe(0.3f, 0.05f)),
        };
        // World fields are set while everything is still inactive; the first bad field returns its
        // error and leaves all roots inactive.
        foreach (var f in worldFields)
        {
            string error = SetField(world, f.Key, f.Value);
            if (error != null) return error;
        }

        Root("Localization").AddComponent<Localization>().languages = Languages();
        Root("FacebookManager").AddComponent<FacebookManager>();
        Root("NotificationUtils").AddComponent<NotificationUtils>();

        // Roots are activated in creation order.
        foreach (var go in roots) go.SetActive(true);
        return null;
    }

    public static void BuildTestSlotMachine()
    {
        // No World object: World.debug reads true without one.
        new GameObject("TestSlotMachine").AddComponent<TestSlotMachine>();
    }

    // The loading overlay: a full-screen collider in front of everything, its dimmer, spinner and label.
    static void BuildTransition(GameObject parent)
    {
        // At z -1000 the overlay lies in front of everything, and its 4000-square collider takes
        // every touch while shown.
        var go = B.Obj(parent, "Transition", 0, 0, -1000);
        var tr = go.AddComponent<Transition>();
        tr.collider = B.Box(go, 4000, 4000);
        tr.sprite = B.Sprite(go, "sprite", 0, 0, "black");
        tr.spriteLoader = B.Sprite(go, "sprite_loader", 0, 0, "loader_01");
        // The spinner animates through the sprites whose names start with loader_.
        tr.spriteLoader.gameObject.AddComponent<UISpriteAnimation>().namePrefix = "loader_";
        tr.labelLoading = B.Label(go, "label_loading", 0, -60, "Loading...");
    }

    static SlotTweenerType Tween(ETweenType type, params Keyframe[] keys) =>
        new SlotTweenerType { type = type, curve = new AnimationCurve(keys) };

    // English first and Russian second (PlayerOk switches to languages[1]), then any other file under Resources/lang.
    static TextAsset[] Languages()
    {
        string dir = Path.Combine(AppContext.BaseDirectory, "Resources", "lang");
        // Distinct keeps one entry when several files share a name with different extensions; a
        // missing folder gives no languages.
        var names = Directory.Exists(dir) ? Directory.GetFiles(dir).Select(Path.GetFileNameWithoutExtension).Distinct() : new string[0];
        // English comes first, Russian second, then the rest in ordinal order, so {Russian,
        // German, English} gives English, Russian, German; names Resources cannot load are
        // dropped.
        return names.OrderBy(n => n == "English" ? 0 : n == "Russian" ? 1 : 2).ThenBy(n => n, StringComparer.Ordinal)
            .Select(n => Resources.Load("lang/" + n) as TextAsset).Where(a => a != null).ToArray();
    }

    static string SetField(object target, string name, string value)
    {
        // The field name must match exactly; public and private fields are both found.
        var f = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (f == null) return "World has no field " + name;
        try
        {
            // Enum values parse ignoring case; everything else converts in invariant culture, so
            // "1.5" works for a float field.
            f.SetValue(target, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, value, true)
                : Convert.ChangeType(value, f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
            return null;
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException || e is OverflowException)
        {
            return "World." + name + " (" + f.FieldType.Name + ") cannot take '" + value + "'";
        }
    }
}
