// The bonus games: the match-3 screen (prefabs/screens/match3), its won window, the bonus game offer and the pick-a-box window.
using UnityEngine;

static class BonusPrefabs
{
    /// <summary>
    /// Each call pairs a resource path with the builder for it; the three windows take their path
    /// from Prefabs.Window, so the window enum value alone decides where they are looked up.
    /// </summary>
    public static void Register()
    {
        Prefabs.Add("prefabs/screens/match3", Match3);
        Prefabs.Add(Prefabs.Window(EGameWindow.wnd_match3_won), Match3Won);
        Prefabs.Add(Prefabs.Window(EGameWindow.wnd_bonus_game), BonusGame);
        Prefabs.Add(Prefabs.Window(EGameWindow.wnd_bonus_game_box), BoxGame);
    }

    static GameObject Match3()
    {
        // The root has no parent, so it is a scene root; ScreenMatch3 and Match3Manager sit on it
        // together and get every message sent to it.
        var root = B.Obj(null, "match3");
        root.AddComponent<ScreenMatch3>();
        var m = root.AddComponent<Match3Manager>();

        // At z 10 the background lies behind every widget built at z 0.
        B.Background(root, "background", "bg_match3", 0, 0, 10);

        // 784 units wide (UIDesk.width), shown at 0.75 on the right of the screen.
        m.desk = B.Add<UIDesk>(root, "desk", 150, -20);
        m.desk.transform.localScale = new Vector3(0.75f, 0.75f, 1);
        // The collider is given in the desk's own unscaled size; the 0.75 transform scale shrinks
        // it with the drawing, so it still covers the whole board.
        m.desk.boxCollider = B.Box(m.desk.gameObject, UIDesk.width, UIDesk.height);

        // These texts are only the starting values shown until something else writes these labels.
        m.labelTimer = B.Label(root, "labelTimer", -360, 260, "01:00");
        m.labelScore = B.Label(root, "labelScore", -360, 200, "0");
        m.progressS = B.Add<UISlider>(root, "progressS", -360, 100);
        // Each progress label is a child of its slider at (0, 0), so it sits on the bar's centre
        // and moves with it.
        m.labelProgressS = B.Label(m.progressS.gameObject, "labelProgressS", 0, 0, "0/50");
        m.progressW = B.Add<UISlider>(root, "progressW", -360, 40);
        m.labelProgressW = B.Label(m.progressW.gameObject, "labelProgressW", 0, 0, "0/50");

        // The three treasury counters hang 40 apart under one transform, so moving
        // transformTreasury moves all of them together.
        var tr = B.Obj(root, "transformTreasury", -360, -100);
        m.transformTreasury = tr.transform;
        m.labelTrCoins = B.Label(tr, "labelTrCoins", 0, 40, "0");
        m.labelTrScatt = B.Label(tr, "labelTrScatt", 0, 0, "0");
        m.labelTrWild = B.Label(tr, "labelTrWild", 0, -40, "0");

        // The message goes to the root object, where both screen components can receive on_back.
        B.Button(root, "button_back", -400, -260, 120, 80, root, "on_back");
        return root;
    }

    // The prefab root is the window's container (UIWindow destroys its parent when hidden); the backdrop's collider keeps the screen's input off.
    static GameObject Window(string name, out GameObject window, out UIWindow ui)
    {
        // The container root has no parent; the window child is what carries UIWindow.
        var root = B.Obj(null, name);
        window = B.Obj(root, "window");
        ui = window.AddComponent<UIWindow>();
        // The backdrop sprite sits at z 1, behind the window's own widgets at z 0, and its 960x640
        // collider covers the whole screen.
        B.Box(B.Sprite(window, "background", 0, 0, "window_bg", 1).gameObject, 960, 640);
        return root;
    }

    static GameObject Match3Won()
    {
        // The UIWindow is kept so its label1 to label3 can be given the three counters below.
        var root = Window("wnd_match3_won", out var w, out var ui);
        B.Label(w, "label_title", 0, 200, "Bonus game over");
        ui.label1 = B.Label(w, "label1", 0, 100, "0");
        ui.label2 = B.Label(w, "label2", -100, 20, "0");
        ui.label3 = B.Label(w, "label3", 100, 20, "0");
        B.Sprite(w, "sprite_scatter", -100, -20, "ico_scatt_on");
        B.Sprite(w, "sprite_wild", 100, -20, "ico_wild_on");
        // Both buttons message the window object, which holds the UIWindow, so that is where the
        // close and continue handlers must be.
        B.Button(w, "button_close", -120, -160, 180, 80, w, "bonus_game_close");
        B.Button(w, "button_continue", 120, -160, 180, 80, w, "bonus_game_continue");
        // The starting text sits just under the continue button.
        B.Label(w, "label_continue", 120, -200, "5");
        return root;
    }

    static GameObject BonusGame()
    {
        // No UIWindow fields are filled here, so its reference is discarded.
        var root = Window("wnd_bonus_game", out var w, out _);
        B.Label(w, "label_title", 0, 160, "Bonus game!");
        B.Button(w, "button_bonus_game", 0, -120, 200, 80, w, "bonus_game");
        return root;
    }

    static GameObject BoxGame()
    {
        var root = Window("wnd_bonus_game_box", out var w, out var ui);
        // The controller shares the window object with UIWindow and is handed that UIWindow
        // directly.
        var game = w.AddComponent<BoxGameController>();
        game.window = ui;
        game.bonus_obj = B.Obj(w, "bonus_obj", 0, 240).transform;
        B.Label(game.bonus_obj.gameObject, "label_bonus", 0, 0, "Pick a box");
        game.boxes = new BoxItemController[6];
        // The six boxes form three columns by two rows: i % 3 picks x from -240, 0, 240 and i / 3
        // picks y 100 or -100, so box_5 (i = 4) lands at (0, -100); z -1 puts them in front of the
        // backdrop.
        for (int i = 0; i < 6; i++)
        {
            var box = B.Add<BoxItemController>(w, "box_" + (i + 1), -240 + 240 * (i % 3), 100 - 200 * (i / 3), -1);
            // Each box gets a link back to the controller that owns the array.
            box.parent_controller = game;
            box.box_collider = B.Box(box.gameObject, 180, 180);
            box.texture_close_box = B.Add<UITexture>(box.gameObject, "texture_close_box");
            box.texture_open_box = B.Add<UITexture>(box.gameObject, "texture_open_box");
            // The won display sits inside its box at z -1, its label and sprite starting empty.
            var won = B.Obj(box.gameObject, "wonObject", 0, 0, -1);
            box.wonObject = won.transform;
            B.Label(won, "label", 0, -30, "");
            B.Sprite(won, "sprite", 0, 20, "");
            game.boxes[i] = box;
        }
        return root;
    }
}
