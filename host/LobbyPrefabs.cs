// The lobby (prefabs/screens/lobby_new) and the wheel timer MainMenuCommands adds to it.
using UnityEngine;

static class LobbyPrefabs
{
    const string PromoUrl = "https://example.com/promo";
    /// <summary>
    /// Width of one lobby tile; page size, grid offsets and collider sizes are all multiples of it.
    /// </summary>
    const float Cell = 220f;

    public static void Register()
    {
        // The wheel timer is registered as its own prefab as well as being built into the lobby.
        Prefabs.Add("prefabs/screens/lobby_new", Lobby);
        Prefabs.Add("prefabs/screens/screen_ext/wheel_bonus_timer", WheelBonusTimer);
    }

    static GameObject Lobby()
    {
        var root = B.Obj(null, "lobby_new");
        var screen = root.AddComponent<LobbyScreenHandler>();

        B.Background(root, "background", "bg_lobby", 0, 0, 10);

        // The menu commands sit on their own child, and the promo button sends to that child.
        var menu = B.Obj(root, "menu").AddComponent<MainMenuCommands>();
        B.Add<PromoController>(root, "PROMO").promo_url = PromoUrl;
        // The sprite name is given explicitly because the object name holds spaces and brackets.
        screen.promoButton = B.Button(root, "Button (promo)", -400, 260, 120, 80, menu.gameObject, "on_promo", "button_promo");
        SocialPrefabs.LobbyButtons(root, menu.gameObject);

        // Five pages of four tiles: slot 0 is the promo tile, slot t holds theme t.
        var panel = B.Obj(root, "drag_panel");
        // The clip is four cells (880) wide centred on x 0, so exactly four tiles show at a time.
        panel.AddComponent<UIPanel>().clipRange = new Vector4(0, 20, 4 * Cell, 300);
        var scroll = panel.AddComponent<LobbyScrollLocationHandler>();
        scroll.dragPanel = panel.AddComponent<UIDraggablePanel>();
        scroll.springPanel = panel.AddComponent<SpringPanel>();
        // The spring starts disabled and is left for the scroll handler to turn on.
        scroll.springPanel.enabled = false;
        scroll.springPanel.strength = 8f;
        // One drag step is four cells, a full page.
        scroll.dragStep = new Vector3(4 * Cell, 0, 0);
        // Behind the tiles; its centre falls between tiles 9 and 10 so a drag grabs the panel itself.
        B.Box(panel, 20 * Cell, 260, 8 * Cell, 20, 1);
        // Starting the grid at -1.5 cells puts tiles 0 to 3 at -330, -110, 110 and 330, centred in
        // the clip.
        var grid = B.Add<UIGrid>(panel, "grid_locations", -1.5f * Cell, 20);
        grid.cellWidth = Cell;
        scroll.gridLocations = grid;
        // Tile 0 is the promo tile and tiles 1 to 16 are themes.
        for (int t = 0; t <= 16; t++)
            Tile(grid.gameObject, t);

        // Both arrows message the panel object, where the scroll handler lives.
        scroll.buttonLeft = Arrow(root, "button_left", -455, panel, "on_button_left");
        scroll.buttonRight = Arrow(root, "button_right", 455, panel, "on_button_right");
        // At z -5 this full-screen collider lies in front of the lobby widgets; the scroll handler
        // holds it.
        var lockObj = B.Obj(root, "lock_collider", 0, 0, -5);
        scroll._lockCollider = B.Box(lockObj, 960, 640);

        B.Button(root, "button_map", -300, -260, 160, 80, root, "on_button_map");
        B.Button(root, "button_museum", -100, -260, 160, 80, root, "on_button_museum");
        B.Button(root, "button_wheel", 100, -260, 160, 80, root, "on_button_wheel");

        var wheel = B.Obj(root, "wheel_button", 320, -240);
        var wb = wheel.AddComponent<WheelOfFortuneButton>();
        wb._collider = B.Box(wheel, 140, 140);
        wb.wheelSprite = B.Sprite(wheel, "wheel_sprite", 0, 0, "lobby_wheel");
        wb.timerView = TimerLabel(B.Obj(wheel, "timer_view", 0, -60));
        ServerPrefabs.Rating(root);
        SettingsPrefabs.AddToLobby(root);
        return root;
    }

    static void Tile(GameObject grid, int t)
    {
        // Two digits, so tile 5 uses "05" in its object, sprite and label names.
        string num = t.ToString("00");
        var tile = B.Obj(grid, "location_" + num, t * Cell, 0);
        var h = tile.AddComponent<LobbyLocationHandler>();
        h.theme = (ETheme)t;
        // Colours cycle every four tiles: t = 0 gives 3, t = 1 gives 0, t = 4 gives 3 again.
        h.colorLocation = (EColorLocation)((t + 3) % 4);
        // The collider is 180 wide, leaving a 40 gap between neighbouring tiles.
        B.Box(tile, Cell - 40, 260);
        h.spriteBgColored = B.Sprite(tile, "sprite_bg_colored", 0, 0, "lobby_location_bg", 1);
        // The promo tile gets only its picture: no lock, no label and an empty stars array, then
        // returns early.
        if (t == 0)
        {
            h.spriteLocation = B.Sprite(tile, "sprite_location", 0, 0, "location_promo");
            h.stars = new UISprite[0];
            return;
        }
        h.spriteLocation = B.Sprite(tile, "sprite_location", 0, 0, "location_" + num);
        // The lock is drawn at z -1, in front of the location picture.
        h.spriteLock = B.Sprite(tile, "sprite_lock", 0, 0, "lobby_lock", -1);
        h.stars = new UISprite[4];
        for (int i = 0; i < 4; i++)
            h.stars[i] = B.Sprite(tile, "star_" + (i + 1), -60 + 40 * i, -100, "lobby_star_dis");
        // The starting text is the localization key itself.
        h.labelLocation = B.Label(tile, "label_location", 0, 110, "location_name_" + num, "location_name_" + num);
    }

    static UIButton Arrow(GameObject root, string name, float x, GameObject target, string function)
    {
        // On top of the plain button, UIButton is added and tweens the arrow's own object.
        var b = B.Button(root, name, x, 20, 40, 120, target, function).AddComponent<UIButton>();
        b.tweenTarget = b.gameObject;
        return b;
    }

    static TimerView TimerLabel(GameObject go)
    {
        var view = go.AddComponent<TimerView>();
        view.timerType = ETimer.wheel_of_fortune;
        view.labelTimer = go.AddComponent<UILabel>();
        return view;
    }

    static GameObject WheelBonusTimer()
    {
        var root = B.Obj(null, "wheel_bonus_timer");
        // The standalone prefab is just the timer label on a bare root.
        TimerLabel(root);
        return root;
    }
}
