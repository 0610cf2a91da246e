// The typed commands, and the watch that prints screen and window changes after every frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

static class Watch
{
    /// <summary>
    /// The screen last printed, compared by reference so only a real change is reported.
    /// </summary>
    static GameObject screen;
    /// <summary>
    /// Every window object seen so far, in the order it appeared.
    /// </summary>
    static readonly List<GameObject> windows = new List<GameObject>();

    public static IEnumerable<string> OpenWindows => windows.Select(Name);

    /// <summary>
    /// Every simulated frame ends with a check, so each change is printed right after the frame
    /// that caused it.
    /// </summary>
    public static void Frame()
    {
        EngineLoop.Step();
        Check();
    }

    public static void Check()
    {
        // Before MainScene.Build sets Anchor there is no scene, so the screen manager is not
        // asked.
        GameObject current = MainScene.Anchor == null ? null : ScreenManager.get_current_screen_object();
        // A null current leaves the stored screen as it was, and nothing is printed.
        if (current != null && !ReferenceEquals(current, screen))
        {
            screen = current;
            Console.WriteLine("screen: " + current.name);
        }
        // Destroyed Unity objects compare equal to null; the matches are copied to a list first,
        // because the loop removes from windows.
        foreach (var w in windows.Where(w => w == null).ToList())
        {
            windows.Remove(w);
            Console.WriteLine("window closed: " + Name(w));
        }
        // A new object tagged Window is added once, by reference, so a window already listed is
        // never reported twice.
        foreach (var g in EngineLoop.AllObjects())
            if (g.tag == "Window" && !windows.Any(w => ReferenceEquals(w, g)))
            {
                windows.Add(g);
                Console.WriteLine("window: " + Name(g));
            }
    }

    /// <summary>
    /// Removes the 7-character "(Clone)" suffix, so "wnd_bonus_game(Clone)" prints as
    /// wnd_bonus_game.
    /// </summary>
    public static string Name(GameObject g) => g.name.EndsWith("(Clone)") ? g.name.Substring(0, g.name.Length - 7) : g.name;
}

static class Commands
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    // Runs one command line; false means quit.
    public static bool Run(string line)
    {
        // Splitting on any whitespace with empty entries removed lets words be separated by
        // several spaces or tabs.
        string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        string why = null;
        try
        {
            switch (a[0])
            {
                case "wait":
                    // The seconds must parse in invariant culture and be zero or more; anything
                    // else only prints the usage.
                    if (a.Length != 2 || !float.TryParse(a[1], NumberStyles.Float, Inv, out float s) || s < 0) { why = "wait takes seconds"; break; }
                    // The time is rounded to whole frames, so a wait of under half a frame runs
                    // none.
                    for (int i = (int)Math.Round(s / EngineLoop.FrameTime); i > 0; i--) Watch.Frame();
                    break;
                case "click":
                    if (a.Length != 2) { why = "click takes NAME"; break; }
                    // UICamera.Click reports failure with a reason in w; the lambda returns null
                    // on success, which Input takes as the cue to run a frame.
                    why = Input(a[1], go => UICamera.Click(go, out string w) ? null : w);
                    break;
                case "touch":
                    if (a.Length != 4 || !TryVector(a[2], a[3], out Vector2 at)) { why = "touch takes NAME X Y"; break; }
                    why = Input(a[1], go => UICamera.Touch(go, at, out string w) ? null : w);
                    break;
                case "drag":
                    if (a.Length != 4 || !TryVector(a[2], a[3], out Vector2 by)) { why = "drag takes NAME DX DY"; break; }
                    why = Input(a[1], go => UICamera.Drag(go, by, out string w) ? null : w);
                    break;
                case "back":
                    // Back is an Escape key-up followed by one frame to let it be handled.
                    UnityEngine.Input.SimulateKeyUp(KeyCode.Escape);
                    Watch.Frame();
                    break;
                case "send":
                    // Everything after the method name is joined back with single spaces into one
                    // string argument, so "send World m a b" passes "a b".
                    if (a.Length < 3) { why = "send takes OBJECT METHOD [ARG]"; break; }
                    var target = Find(a[1], out why);
                    if (target == null) break;
                    // With no argument the method is called with no parameter.
                    if (a.Length == 3) target.SendMessage(a[2]);
                    else target.SendMessage(a[2], string.Join(" ", a.Skip(3)));
                    Watch.Frame();
                    break;
                case "state": State(); break;
                case "labels": Labels(a.Length > 1 ? a[1] : null, out why); break;
                case "tree": Tree(a.Length > 1 ? a[1] : null, out why); break;
                case "quit": return false;
                default: why = "unknown command (wait, click, touch, drag, back, send, state, labels, tree, quit)"; break;
            }
        }
        catch (Exception e)
        {
            // Any exception becomes the reason text and Run still returns true, so the command
            // loop carries on.
            why = "failed: " + e;
        }
        // Each reason is printed after the command word, such as "wait: wait takes seconds".
        if (why != null) Console.WriteLine(a[0] + ": " + why);
        return true;
    }

    /// <summary>
    /// Finds the object, applies the action and runs a frame only when the action succeeded;
    /// otherwise it returns the lookup or action reason.
    /// </summary>
    static string Input(string name, Func<GameObject, string> act)
    {
        var go = Find(name, out string why);
        if (go == null) return why;
        why = act(go);
        if (why == null) Watch.Frame();
        return why;
    }

    static bool TryVector(string x, string y, out Vector2 v)
    {
        // The non-short-circuit & runs both parses so both outputs are set; on failure v is still
        // built, from whatever values they left.
        bool ok = float.TryParse(x, NumberStyles.Float, Inv, out float fx) & float.TryParse(y, NumberStyles.Float, Inv, out float fy);
        v = new Vector2(fx, fy);
        return ok;
    }

    // NAME or a path A/B (its last parts); the newest active match wins (a window opened later lies in front).
    static GameObject Find(string name, out string why)
    {
        // A name is matched from its last part upward: "window/button_close" matches any
        // button_close whose parent is named window, however deep that lies.
        string[] parts = name.Split('/');
        GameObject found = null;
        bool inactive = false;
        foreach (var g in EngineLoop.AllObjects())
        {
            Transform t = g.transform;
            int i = parts.Length - 1;
            // The loop climbs one parent per part; if every part matched, i ends at -1.
            for (; i >= 0 && t != null && t.gameObject.name == parts[i]; i--) t = t.parent;
            if (i >= 0) continue;
            // Later matches overwrite earlier ones, so the last active match in AllObjects order
            // is returned.
            if (g.activeInHierarchy) found = g;
            else inactive = true;
        }
        // An object found only inactive gets its own message, apart from one not found at all.
        why = found != null ? null : inactive ? name + " is not active" : "no object " + name;
        return found;
    }

    /// <summary>
    /// Calls a parameterless instance method by name through reflection, public or not, and returns
    /// its result.
    /// </summary>
    static object Get(object o, string method) =>
        o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(o, null);

    /// <summary>
    /// Floats show at most two decimals (1.5f prints 1.5, 2f prints 2); other values use invariant
    /// culture.
    /// </summary>
    static string Num(object v) => v is float f ? f.ToString("0.##", Inv) : Convert.ToString(v, Inv);

    static void State()
    {
        var p = World.player;
        var parts = new List<string>();
        // With no player only this is printed, before the screen and window parts.
        if (p == null) parts.Add("player=none");
        else
        {
            parts.Add("player=" + p.GetType().Name);
            // Each pair prints as key=value, taking the value from the named parameterless method
            // on the player.
            foreach (var (key, method) in new[] {
                ("coins", "get_monets"), ("crystals", "get_crystals_count"), ("level", "get_level"), ("experience", "get_experience"),
                ("achievements", "get_achievements_count"), ("theme", "get_current_theme"), ("last_theme", "get_last_theme"),
                ("free_spins", "get_free_spins_count"), ("extra_wild", "get_extra_wild_count"), ("extra_bonus", "get_extra_bonus_count"),
                ("extra_scatter", "get_extra_scatter_count"), ("boost", "get_boost_counter"),
                ("wheel_discount", "get_wheel_purchase_bonus") })
                parts.Add(key + "=" + Num(Get(p, method)));
        }
        var screen = MainScene.Anchor == null ? null : ScreenManager.get_current_screen_object();
        parts.Add("screen=" + (screen != null ? screen.name : "none"));
        parts.Add("windows=" + (Watch.OpenWindows.Any() ? string.Join(",", Watch.OpenWindows) : "none"));
        // The count of windows still waiting in the window manager's list.
        parts.Add("queued=" + WindowManager.count_window_in_list());
        Console.WriteLine("state: " + string.Join(" ", parts));
    }

    static IEnumerable<GameObject> Roots(string name, out string why)
    {
        why = null;
        // With no name, every active top-level object is a root.
        if (name == null) return EngineLoop.AllObjects().Where(g => g.transform.parent == null && g.activeInHierarchy).ToList();
        var go = Find(name, out why);
        // A failed lookup gives no roots, leaving why set for the caller to print.
        return go == null ? new GameObject[0] : new[] { go };
    }

    static IEnumerable<(GameObject go, int depth)> Walk(GameObject go, int depth)
    {
        // An object inactive in itself hides its whole subtree; the rest is visited parent first,
        // children in transform order.
        if (!go.activeSelf) yield break;
        yield return (go, depth);
        foreach (Transform child in go.transform)
            foreach (var x in Walk(child.gameObject, depth + 1)) yield return x;
    }

    // The path below the window/screen anchor (or from the named object).
    static string PathOf(GameObject go, GameObject top)
    {
        // The climb stops at top, at a scene root, or just below the anchor, so a screen's label
        // paths start at the screen object.
        string path = go.name;
        for (Transform t = go.transform; !ReferenceEquals(t.gameObject, top) && t.parent != null && !ReferenceEquals(t.parent.gameObject, MainScene.Anchor);)
        {
            t = t.parent;
            path = t.gameObject.name + "/" + path;
        }
        return path;
    }

    static void Labels(string name, out string why)
    {
        foreach (var root in Roots(name, out why))
            foreach (var (go, _) in Walk(root, 0))
                foreach (var l in go.GetComponents<UILabel>())
                    if (l.enabled && l.alpha > 0.001f)
                        Console.WriteLine("label " + PathOf(go, name == null ? null : root) + ": " + l.text.Replace("\n", "\\n"));
    }

    static void Tree(string name, out string why)
    {
        foreach (var root in Roots(name, out why))
            foreach (var (go, depth) in Walk(root, 0))
            {
                string info = Info(go);
                // Indentation is two spaces per level of depth.
                Console.WriteLine("tree " + new string(' ', 2 * depth) + go.name + (info.Length > 0 ? " [" + info + "]" : ""));
            }
    }

    static string Info(GameObject go)
    {
        var parts = new List<string>();
        // Case order matters: UILabel, UISprite and a UITexture with a texture come before the
        // general UIWidget case, and a UITexture with none falls through to it.
        foreach (var c in go.GetComponents<Component>())
            switch (c)
            {
                case Transform _: break;
                // Rows are printed top row first (y from size - 1 down to 0), cells left to right;
                // an empty cell is "--" and a mark sprite drops its "mark_" prefix.
                case UIDesk d: parts.Add("desk " + string.Join(" / ", Enumerable.Range(0, d.size).Reverse().Select(y =>
                    string.Join(" ", Enumerable.Range(0, d.size).Select(x => d.matrix[x, y] == null ? "--" : d.matrix[x, y].sprite.name.Replace("mark_", "")))))); break;
                case UILabel l: parts.Add("label \"" + l.text.Replace("\n", "\\n") + "\"" + Look(l)); break;
                case UISprite s: parts.Add("sprite " + s.spriteName + Look(s)); break;
                case UITexture t when t.mainTexture != null: parts.Add("texture " + t.mainTexture.name + Look(t)); break;
                case UIWidget w: parts.Add(w.GetType().Name + Look(w)); break;
                case UIPanel panel: parts.Add("UIPanel at " + F(panel.transform.localPosition.x) + "," + F(panel.transform.localPosition.y)); break;
                case Collider col: parts.Add((col.isTrigger ? "trigger" : "collider") + (col.enabled ? "" : " off")); break;
                // Any other enabled or disabled Behaviour prints its type name, with "off" when
                // disabled.
                case Behaviour b: parts.Add(b.GetType().Name + (b.enabled ? "" : " off")); break;
                default: parts.Add(c.GetType().Name); break;
            }
        return string.Join(", ", parts);
    }

    static string Look(UIWidget w)
    {
        Color c = w.color;
        string look = "";
        // Colour is printed only when not white: exact gray by name, anything else as hex.
        if (c.r != 1 || c.g != 1 || c.b != 1)
            look += c == Color.gray ? " gray" : " #" + Hex(c.r) + Hex(c.g) + Hex(c.b);
        if (c.a != 1) look += " alpha=" + c.a.ToString("0.##", Inv);
        if (!w.enabled) look += " off";
        return look;
    }

    /// <summary>
    /// Comparing with 0 turns -0 into 0, so "-0" is never printed.
    /// </summary>
    static string F(float v) => (v == 0 ? 0 : v).ToString("0.#", Inv);

    /// <summary>
    /// A channel is clamped and scaled: 0.5 gives 127.5, which Math.Round's default banker's
    /// rounding makes 128, printed as 80.
    /// </summary>
    static string Hex(float v) => ((int)Math.Round(Math.Clamp(v, 0f, 1f) * 255)).ToString("x2");
}
