// The daily wheel screen (prefabs/screens/wheel), the lobby's wheel window and the prize window both show.
using UnityEngine;

static class WheelPrefabs
{
    public static void Register()
    {
        Prefabs.Add("prefabs/screens/wheel", Screen);
        Prefabs.Add(Prefabs.Window(EGameWindow.wnd_wheel_fortune), WheelWindow);
        Prefabs.Add(Prefabs.Window(EGameWindow.wnd_win_wheel_fortune), WinWindow);
    }

    static Vector2 OnRim(float degrees, float radius) =>
        new Vector2(-radius * Mathf.Sin(degrees * Mathf.Deg2Rad), radius * Mathf.Cos(degrees * Mathf.Deg2Rad));

    // Six 60-degree sectors; at wheel angle A the sector FloorToInt(A / 60) sits under the arrow at the top,
    // so sector k is centred 30 + 60k degrees round from the top and the pegs mark the sector edges.
    static GameObject Screen()
    {
        var root = B.Obj(null, "wheel");
        var screen = root.AddComponent<ScreenWheel>();
        B.Background(root, "background", "bg_wheel", 0, 0, 10);

        var wheel = B.Sprite(root, "wheel", 0, -60, "wheel_fortune").gameObject;
        screen.wheel = wheel.transform;
        var types = new[] { ScreenWheel.EWheelPrize.gems, ScreenWheel.EWheelPrize.bonus, ScreenWheel.EWheelPrize.discount,
            ScreenWheel.EWheelPrize.wild, ScreenWheel.EWheelPrize.coins, ScreenWheel.EWheelPrize.scatter };
        screen.prizes = new ScreenWheel.WheelPrize[6];
        for (int k = 0; k < 6; k++)
        {
            Vector2 at = OnRim(-30 - 60 * k, 150), peg = OnRim(-60 * k, 230);
            var sector = B.Obj(wheel, "sector_" + k, at.x, at.y);
            sector.transform.localEulerAngles = new Vector3(0, 0, -30 - 60 * k);
            screen.prizes[k] = new ScreenWheel.WheelPrize
            {
                prizeType = types[k],
                texture = B.Add<UITexture>(sector, "texture", 0, 20),
                label = B.Label(sector, "label", 0, -20, ""),
            };
            B.Add<CircleCollider2D>(wheel, "peg_" + k, peg.x, peg.y).radius = 10;
        }

        screen.arrow = B.Add<FortuneArrowHandler>(root, "arrow", 0, 240);
        B.Sprite(screen.arrow.gameObject, "arrow_sprite", 0, -30, "wheel_arrow");
        var tip = screen.arrow.gameObject.AddComponent<CircleCollider2D>();
        tip.isTrigger = true;
        tip.center = new Vector2(0, -60);
        tip.radius = 10;

        screen.buttonPush = B.Button(root, "button_push", 0, -60, 120, 120, root, "on_push").AddComponent<UIButton>();
        return root;
    }

    // The wheel turns about the window's centre (FortuneWheelHandler measures touches from it); its collider
    // covers the upper half, the half whose drags turn it, and starts off until the handler's Start.
    static GameObject WheelWindow()
    {
        var root = B.Obj(null, "wnd_wheel_fortune");
        var w = B.Obj(root, "window");
        var gui = w.AddComponent<GUIWheelOfFortuneHandler>();
        gui.window = w.AddComponent<UIWindow>();
        B.Box(B.Sprite(w, "bg", 0, 0, "wheel_window_bg").gameObject, 960, 640);

        var wheel = B.Sprite(w, "wheel", 0, 0, "wheel_fortune", -2).gameObject;
        gui.wheel = wheel.transform;
        B.Box(wheel, 460, 230, 0, 115).enabled = false;
        gui.wheelHandler = wheel.AddComponent<FortuneWheelHandler>();
        gui.wheelHandler.GUIFortuneHandler = gui;
        var mgr = wheel.AddComponent<WheelWinManager>();
        // WheelWin value v stops under the pointer at wheel angle 60v; the labels go in WheelWinManager's order.
        var order = new[] { WheelWin.crystals, WheelWin.treasury, WheelWin.magic_box, WheelWin.wild, WheelWin.bonus, WheelWin.scatter };
        var labels = new UILabel[6];
        for (int i = 0; i < 6; i++)
        {
            Vector2 at = OnRim(-60 * (int)order[i], 150);
            labels[i] = B.Label(wheel, "label_" + order[i], at.x, at.y, "");
        }
        Vector2 box = OnRim(-60 * (int)WheelWin.magic_box, 100);
        Set(mgr, "m_WinLbls", labels);
        Set(mgr, "m_WBS", B.Add<UITexture>(wheel, "WBS", box.x, box.y));
        Set(gui, "m_WinMngr", mgr);

        B.Sprite(w, "pointer", 0, 250, "wheel_pointer", -3);
        gui.hand = B.Add<UITexture>(w, "hand", 120, 80, -4).transform;
        return root;
    }

    // label1 the prize, label2 its kind; texture1 the crystal/gold/gift picture or sprite_anim the mark animation.
    static GameObject WinWindow()
    {
        var root = B.Obj(null, "wnd_win_wheel_fortune");
        var w = B.Obj(root, "window");
        var win = w.AddComponent<UIWindow>();
        B.Box(B.Sprite(w, "bg", 0, 0, "window_bg").gameObject, 600, 420);
        win.label1 = B.Label(w, "label1", 0, -60, "");
        win.label2 = B.Label(w, "label2", 0, -100, "");
        win.texture1 = B.Add<UITexture>(w, "texture1", 0, 40);
        win.texture1.gameObject.AddComponent<SlotTextureLoader>();
        win.sprite_anim = B.Sprite(w, "sprite_anim", 0, 40, "").gameObject.AddComponent<UISpriteAnimation>();
        var atlases = B.Obj(w, "atlases");
        atlases.SetActive(false);
        win.m_Atlases = new UIAtlas[3];
        string[] marks = { "bonus", "scatter", "wild" };
        for (int i = 0; i < 3; i++)
        {
            win.m_Atlases[i] = B.Add<UIAtlas>(atlases, marks[i]);
            for (int f = 1; f <= 4; f++)
                win.m_Atlases[i].spriteList.Add(new UIAtlas.Sprite { name = marks[i] + "_0" + f });
        }
        B.Button(w, "button_ok", -110, -160, 180, 70, w, "on_ok");
        B.Button(w, "button_wheel_again", 110, -160, 180, 70, w, "wheel_again");
        return root;
    }

    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
}
