// The bonus-mark panel (prefabs/game_panel), the coin-drop screen (prefabs/screens/coins_game), and its lose window.
using UnityEngine;

static class CoinPrefabs
{
    public static void Register()
    {
        // Unity's UI root scales a 640-pixel screen to 2 units; the stand-in's stays in pixels, so gravity is given in pixels.
        Physics.gravity = new Vector3(0, -9.81f * 320f, 0);
        Prefabs.Add("prefabs/game_panel", Panel);
        Prefabs.Add("prefabs/screens/coins_game", Game);
        Prefabs.Add(Prefabs.Window(EGameWindow.wnd_coingame_loose), LooseWindow);
    }

    static GameObject Panel()
    {
        var root = B.Obj(null, "game_panel");
        var panel = root.AddComponent<UIGamePanelHandler>();
        B.Sprite(root, "panel_bg", 400, 160, "game_panel_bg", 1);
        panel.label_count = B.Label(root, "label_count", 400, 160, "");
        return root;
    }

    // Ten trigger slots along the bottom; the five coins hang above slots 1, 3, 5, 8 and 10 and fall straight into them.
    static GameObject Game()
    {
        var root = B.Obj(null, "coins_game");
        var screen = root.AddComponent<ScreenCoinsGame>();
        B.Background(root, "background", "bg_coins_game", 0, 0, 10);

        var game = B.Obj(root, "game");
        var h = screen.gameHandler = game.AddComponent<MiniGameDropCoinHandler>();
        B.Label(game, "label_round", -340, 280, "Round", "lbl_round");
        h.labelProgress = B.Label(game, "label_progress", -260, 280, "1");
        B.Label(game, "label_coins", 200, 280, "coins", "lbl_coins");
        h.labelWin = B.Label(game, "label_win", 300, 280, "0");
        h.prizes = new SlotPrize[10];
        for (int i = 0; i < 10; i++)
        {
            var p = h.prizes[i] = B.Add<SlotPrize>(game, "prize_" + (i + 1).ToString("00"), -288 + 64 * i, -240);
            B.Box(p.gameObject, 64, 80).isTrigger = true;
            p.labelPrize = B.Label(p.gameObject, "label_prize", 0, 0, "");
        }
        float[] xs = { -288, -160, -32, 160, 288 };
        h.coins = new DropCoinHandler[xs.Length];
        for (int i = 0; i < xs.Length; i++)
        {
            var c = B.Sprite(game, "coin_" + (i + 1), xs[i], 220, "coin").gameObject;
            c.AddComponent<Rigidbody>();
            B.Box(c, 56, 56);
            h.coins[i] = c.AddComponent<DropCoinHandler>();
        }
        var nails = B.Add<LineNail>(game, "line_nail", 0, 0);
        nails.m_NailOn = new Material(Shader.Find("Unlit/Transparent Colored")) { name = "nail_on" };
        nails.m_NailOff = new Material(Shader.Find("Unlit/Transparent Colored")) { name = "nail_off" };
        return root;
    }

    // The other coin windows are the generic ones; this one answers by its own buttons (round 3 again, or back to the slots).
    static GameObject LooseWindow()
    {
        var root = B.Obj(null, "wnd_coingame_loose");
        var go = B.Obj(root, "window");
        go.AddComponent<Window_CoinGameLoose>().label1 = B.Label(go, "label1", 0, 120, "");
        B.Box(B.Sprite(go, "background", 0, 0, "window_bg", 1).gameObject, 960, 640);
        B.Button(go, "button_again", -100, -150, 180, 70, go, "on_yes");
        B.Button(go, "button_no", 100, -150, 180, 70, go, "on_no");
        return root;
    }
}
