// A window for every window name no other area builds: the container WindowData parents to Anchor (UIWindow.on_hide_finish
// destroys it) holding the window: UIWindow (Window_FirstPay for the first-pay offer), a backdrop that takes the clicks
// behind it, the payload labels and buttons by UIButtonMessage for close, ok and the handlers that window's answers need.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class WindowPrefabs
{
    static readonly Dictionary<EGameWindow, string[]> Handlers = new Dictionary<EGameWindow, string[]>
    {
        { EGameWindow.wnd_first_pay, new[] { "buy_first" } },
        { EGameWindow.wnd_free_spins, new[] { "free_spin" } },
        { EGameWindow.wnd_stop_extra_game, new[] { "on_yes", "on_no" } },
        { EGameWindow.wnd_coingame_risk, new[] { "on_yes", "on_no" } },
        { EGameWindow.wnd_rating_ok, new[] { "on_rate" } },
        { EGameWindow.wnd_update_gms, new[] { "on_update_gms" } },
    };

    // Runs after every other area's Register, so their own windows stay theirs.
    public static void Register()
    {
        foreach (EGameWindow w in Enum.GetValues(typeof(EGameWindow)))
            if (!Prefabs.Has(Prefabs.Window(w)))
                Prefabs.Add(Prefabs.Window(w), () => Build(w));
    }

    public static GameObject Build(EGameWindow w)
    {
        var root = B.Obj(null, Prefabs.Window(w).Substring("prefabs/windows/".Length));
        var go = B.Obj(root, "window");
        UIWindow window = w == EGameWindow.wnd_first_pay ? go.AddComponent<Window_FirstPay>() : go.AddComponent<UIWindow>();
        B.Box(B.Sprite(go, "background", 0, 0, "window_bg", 1).gameObject, 960, 640);
        window.label1 = B.Label(go, "label1", 0, 120, "");
        window.label2 = B.Label(go, "label2", 0, 60, "");
        window.label3 = B.Label(go, "label3", 0, 0, "");
        B.Button(go, "button_close", 300, 200, 60, 60, go, "hide");
        B.Button(go, "button_ok", 0, -200, 160, 70, go, "on_ok");
        string[] handlers = Handlers.TryGetValue(w, out var h) ? h : new string[0];
        for (int i = 0; i < handlers.Length; i++)
            B.Button(go, "button_" + (handlers[i].StartsWith("on_") ? handlers[i].Substring(3) : handlers[i]),
                (i - (handlers.Length - 1) / 2f) * 200, -100, 180, 70, go, handlers[i]);
        return root;
    }
}
