// The map (prefabs/screens/map_screen) and the museums: slot_museum, and museum for SingleMode.
using UnityEngine;

static class MapPrefabs
{
    /// <summary>
    /// Width of one theme item in the museum strip.
    /// </summary>
    const float Item = 124f;

    public static void Register()
    {
        Prefabs.Add("prefabs/screens/map_screen", Map);
        Prefabs.Add("prefabs/screens/slot_museum", SlotMuseum);
        Prefabs.Add("prefabs/screens/museum", Museum);
    }

    static GameObject Map()
    {
        var root = B.Obj(null, "map_screen");
        var screen = root.AddComponent<ScreenMap>();
        // Behind the map: a drag anywhere moves the map.
        var drag = B.Obj(root, "map_object", 0, 0, 5);
        // Its collider covers the screen, and UIDragObject moves the map transform it targets.
        B.Box(drag, 960, 640);
        screen.map_object = drag.AddComponent<UIDragObject>();
        var map = B.Obj(root, "map");
        screen.map_object.target = map.transform;
        screen.map_bg = B.Background(map, "map_bg", "bg_map");
        // Sixteen points, one per theme; the line gets one vertex per point.
        screen.points = new SlotMapPoint[16];
        screen.line = new BezierLine { points = new Vector3[16] };
        for (int i = 0; i < 16; i++)
        {
            string num = (i + 1).ToString("00");
            // x runs from -690 to 690 in steps of 92, and y follows 220 sin(0.9 i), rounded:
            // point_02 (i = 1) gets y 172; z -1 puts points in front of the line.
            var p = B.Add<SlotMapPoint>(map, "point_" + num, -690 + 92 * i, Mathf.Round(220 * Mathf.Sin(i * 0.9f)), -1);
            // Themes start at 1, since theme 0 is the lobby's promo tile.
            p.theme = (ETheme)(i + 1);
            B.Box(p.gameObject, 60, 60);
            p.status_sprite = B.Sprite(p.gameObject, "status_sprite", 0, 0, "map_point_lock");
            p.location_sprite = B.Sprite(p.gameObject, "location_sprite", 0, 50, "map_location_" + num);
            screen.points[i] = p;
            // The line takes a copy of each point's position at build time.
            screen.line.points[i] = p.transform.localPosition;
        }
        // The line sprite is drawn at z 1, behind the points, and the airplane at z -2, in front
        // of them.
        screen.line_sprite = B.Add<UIBezierLineSprite>(map, "line_sprite", 0, 0, 1);
        screen.line_sprite.spriteName = "map_line";
        screen.airplane = B.Add<AirPlaneController>(map, "airplane", 0, 0, -2);
        screen.airplane.gameObject.AddComponent<UISprite>().spriteName = "map_airplane";
        // At z -5 this full-screen collider lies in front of the whole map.
        screen.lockCollider = B.Box(B.Obj(root, "lock_collider", 0, 0, -5), 960, 640);
        B.Button(root, "button_lobby", -400, 260, 120, 80, root, "on_button_lobby");
        return root;
    }

    static GameObject SlotMuseum()
    {
        var root = B.Obj(null, "slot_museum");
        root.AddComponent<ScreenMuseum>();
        var m = root.AddComponent<SlotMuseumController>();
        m.museum_bg = B.Background(root, "museum_bg", "bg_museum", -1020, 400, 3).transform;
        m.label_current_bonus = B.Label(root, "label_current_bonus", 0, 280, "");
        m.label_find_artifacts = B.Label(root, "label_find_artifacts", 0, -170, "Play this location to find its artifacts");
        m.expositions_panel = B.Obj(root, "expositions_panel").transform;
        m.exposition_1 = Exposition(m.expositions_panel.gameObject, "exposition_1");
        // The second exposition starts 1280 to the right of the first.
        m.exposition_2 = Exposition(m.expositions_panel.gameObject, "exposition_2", 1280);
        m.expositions = new[] { m.exposition_1, m.exposition_2 };
        // Seven items in view; set_scroll_to_current_theme shifts the panel and its clip by 124 per theme past 7.
        m.scroll_themes_panel = B.Add<UIPanel>(root, "scroll_themes_panel", 0, -250);
        // The clip is 7 x 124 = 868 wide.
        m.scroll_themes_panel.clipRange = new Vector4(0, 0, 7 * Item, 120);
        m.themes = new SlotMuseumThemeItem[16];
        for (int i = 0; i < 16; i++)
        {
            string num = (i + 1).ToString("00");
            // Items sit at (i - 3) x 124, so item_01 is at -372 and item_07 at 372, the seven
            // inside the clip; each is 110 wide, leaving 14 between them.
            var go = B.Button(m.scroll_themes_panel.gameObject, "item_" + num, (i - 3) * Item, 0, Item - 14, 110, null, "on_click", "museum_location_" + num);
            var item = m.themes[i] = go.AddComponent<SlotMuseumThemeItem>();
            item.theme = (ETheme)(i + 1);
            // The item reuses the collider B.Button already added.
            item.collider = go.GetComponent<BoxCollider>();
            item.statusSprite = B.Sprite(go, "statusSprite", 0, -45, "map_point_lock", -1);
        }
        // At z -5 this full-screen collider sits in front of the museum widgets.
        m.lockCollider = B.Box(B.Obj(root, "lock_collider", 0, 0, -5), 960, 640);
        B.Button(root, "button_lobby", -400, 260, 120, 80, root, "on_lobby");
        return root;
    }

    static SlotMuseumExposition Exposition(GameObject parent, string name, float x = 0)
    {
        var e = B.Add<SlotMuseumExposition>(parent, name, x);
        e.expositionName = B.Label(e.gameObject, "expositionName", 0, 200, "");
        e.artefacts = Artefacts(e.gameObject);
        return e;
    }

    static GameObject Museum()
    {
        var root = B.Obj(null, "museum");
        root.AddComponent<ScreenMuseum>();
        var m = root.AddComponent<MuseumController>();
        B.Background(root, "museum_bg", "bg_museum", 0, 0, 3);
        // The single-mode museum shows the same four artefact slots directly on its root.
        m.textures = Artefacts(root);
        m.label_bonus = B.Label(root, "label_bonus", 0, 280, "");
        B.Button(root, "button_lobby", -400, 260, 120, 80, root, "on_lobby");
        return root;
    }

    static UITexture[] Artefacts(GameObject parent)
    {
        var a = new UITexture[4];
        for (int i = 0; i < 4; i++)
        {
            // The four slots sit 220 apart at x -330, -110, 110 and 330.
            a[i] = B.Add<UITexture>(parent, "artefact_" + (i + 1), -330 + 220 * i, -40);
            // The loader is added with no texture name; nothing here sets which image it loads.
            a[i].gameObject.AddComponent<SlotTextureLoader>();
        }
        return a;
    }
}
