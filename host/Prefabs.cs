// Every prefab path the game loads with Resources.Load gets a builder; a path no area builds yet says so when loaded.
using System;
using System.Collections.Generic;
using UnityEngine;

static class Prefabs
{
    /// <summary>
    /// Paths that Add has given a builder; RegisterAll gives a placeholder builder only to listed
    /// paths missing from this set. A path added twice is stored once.
    /// </summary>
    static readonly HashSet<string> built = new HashSet<string>();

    public static void Add(string path, Func<GameObject> builder)
    {
        built.Add(path);
        Resources.Register(path, builder);
    }

    public static bool Has(string path) => built.Contains(path);

    /// <summary>
    /// Every window loads from "prefabs/windows/" plus its enum name, except wnd_add_found, whose
    /// file is wnd_add_found_new; for example, wnd_shop gives "prefabs/windows/wnd_shop".
    /// </summary>
    public static string Window(EGameWindow w) => "prefabs/windows/" + (w == EGameWindow.wnd_add_found ? "wnd_add_found_new" : w.ToString());

    static IEnumerable<string> Paths()
    {
        foreach (string s in new[] { "lobby_new", "slots_new", "map_screen", "match3", "museum", "slot_museum", "wheel", "coins_game" })
            yield return "prefabs/screens/" + s;
        yield return "prefabs/screens/screen_ext/wheel_bonus_timer";
        // Every window value yields a path, but WindowPrefabs.Register has by then added a builder
        // for each window not yet built, so only non-window paths can reach the placeholder.
        foreach (EGameWindow w in Enum.GetValues(typeof(EGameWindow)))
            yield return Window(w);
        yield return "prefabs/game_panel";
        yield return "prefabs/first_pay_button";
        yield return "prefabs/boost_panel";
    }

    public static void RegisterAll()
    {
        LobbyPrefabs.Register();
        BonusPrefabs.Register();
        MapPrefabs.Register();
        SlotPrefabs.Register();
        CoinPrefabs.Register();
        WheelPrefabs.Register();
        ShopPrefabs.Register();
        WindowPrefabs.Register(); // last: the windows no area above built
        foreach (string path in Paths())
        {
            if (built.Contains(path)) continue;
            string p = path;
            // The placeholder reports through EngineLoop and returns null instead of a prefab.
            Resources.Register(p, () => { EngineLoop.Report("host: prefab " + p + " is not built yet"); return null; });
        }
    }
}
