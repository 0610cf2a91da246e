// The shop: the shop windows (Window_Shop), the first-pay button on the slots screen, the boost button and its panel.
using UnityEngine;

static class ShopPrefabs
{
    /// <summary>
    /// The three boost amounts; each becomes one panel button and one cost label.
    /// </summary>
    public static readonly int[] Boosts = { 5, 10, 20 };

    public static void Register()
    {
        // Each shop window gets the price types it lists; the extra-pack window takes two.
        Prefabs.Add(Prefabs.Window(EGameWindow.wnd_add_found), () => Shop(EGameWindow.wnd_add_found, "Coins", Price.EPriceType.coins));
        Prefabs.Add(Prefabs.Window(EGameWindow.wnd_add_gems), () => Shop(EGameWindow.wnd_add_gems, "Gems", Price.EPriceType.gems));
        Prefabs.Add(Prefabs.Window(EGameWindow.wnd_extra_pack), () => Shop(EGameWindow.wnd_extra_pack, "Extra marks", Price.EPriceType.extra_pack, Price.EPriceType.extra));
        Prefabs.Add("prefabs/first_pay_button", FirstPayButton);
        Prefabs.Add("prefabs/boost_panel", BoostPanel);
    }

    // Container, then the window.
    static GameObject Window<T>(EGameWindow name, string title, out T window) where T : UIWindow
    {
        // The container's name follows the same rule as Prefabs.Window, so wnd_add_found's root is
        // wnd_add_found_new.
        var root = B.Obj(null, name == EGameWindow.wnd_add_found ? "wnd_add_found_new" : name.ToString());
        var go = B.Obj(root, "window");
        // The window component goes on the child, but the container is what is returned.
        window = go.AddComponent<T>();
        B.Sprite(go, "background", 0, 0, "window_bg", 1);
        B.Label(go, "title", 0, 250, title);
        // Close sends "hide" to the window object itself.
        B.Button(go, "button_close", 400, 250, 60, 60, go, "hide");
        return root;
    }

    static GameObject Shop(EGameWindow name, string title, params Price.EPriceType[] types)
    {
        var root = Window(name, title, out Window_Shop shop);
        shop.price_types = types;
        // One item button with name, percent and price labels serves as the shop's row template.
        shop.item = B.Button(shop.gameObject, "item", 0, 170, 500, 60, shop.gameObject, "on_buy", "shop_item");
        B.Label(shop.item, "label_name", -150, 0, "");
        B.Label(shop.item, "label_percent", 50, 0, "");
        B.Label(shop.item, "label_price", 180, 0, "");
        return root;
    }

    static GameObject FirstPayButton()
    {
        var go = B.Obj(null, "first_pay_button");
        go.AddComponent<UISprite>().spriteName = "button_first_pay";
        B.Box(go, 120, 80);
        go.AddComponent<FirstPayButton>();
        var view = go.AddComponent<TimerView>();
        // The first_purchase timer drives the countdown label under the button.
        view.timerType = ETimer.first_purchase;
        view.labelTimer = B.Label(go, "label_timer", 0, -50, "");
        return go;
    }

    // Each button's int_parametr is its price in crystals and the boost it buys; SlotBoostButton sets the targets once shown.
    static GameObject BoostPanel()
    {
        var root = B.Obj(null, "boost_panel");
        var panel = root.AddComponent<BoostPanelHandler>();
        // Sized to Boosts, so cost label i belongs to button i.
        panel.labelsCost = new UILabel[Boosts.Length];
        for (int i = 0; i < Boosts.Length; i++)
        {
            // Buttons sit 110 apart: x = 0, 110 and 220 for 5, 10 and 20.
            var button = B.Button(root, "boost_" + Boosts[i], 110 * i, 0, 100, 60, null, "on_boost", "boost");
            button.GetComponent<UIButtonMessage>().int_parametr = Boosts[i];
            panel.labelsCost[i] = B.Label(button, "label_cost", 0, -20, Boosts[i].ToString());
        }
        return root;
    }

    /// <summary>
    /// Not registered as a prefab: Slots calls this while building the slot screen.
    /// </summary>
    public static void AddToSlots(GameObject slots)
    {
        var go = B.Obj(slots, "button_boost", -420, 100);
        var boost = go.AddComponent<SlotBoostButton>();
        // The button's own sprite is its background, set to the "on" look at first.
        boost.spriteBg = go.AddComponent<UISprite>();
        boost.spriteBg.spriteName = "but_boost_on";
        boost.m_collider = B.Box(go, 100, 60);
        boost.spriteIco = B.Sprite(go, "icon", -25, 0, "boost_icon");
        boost.labelBoost = B.Label(go, "label_boost", 15, 0, "Boost");
    }
}
