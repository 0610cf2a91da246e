// The slot screen (prefabs/screens/slots_new); UISlotController builds its reels.
using UnityEngine;

static class SlotPrefabs
{
    public static void Register()
    {
        // Only the slot screen's path gets a builder here.
        Prefabs.Add("prefabs/screens/slots_new", Slots);
    }

    static GameObject Slots()
    {
        var root = B.Obj(null, "slots");
        // ScreenSlots and UISlotController share the root, and every button below sends its
        // message to the root, where these components can receive it.
        root.AddComponent<ScreenSlots>();
        var slots = root.AddComponent<UISlotController>();

        B.Background(root, "background", "bg_slots", 0, 0, 10);

        // The counters start at "0" until the controller fills them.
        slots.label_coins = B.Label(root, "label_coins", -300, 290, "0");
        slots.label_bet = B.Label(root, "label_bet", -260, -300, "0");
        slots.label_lines = B.Label(root, "label_lines", -60, -300, "0");
        slots.label_win = B.Label(root, "label_win", 150, -300, "0");
        slots.label_free_spins = B.Label(root, "label_free_spins", 300, 290, "0");

        B.Button(root, "button_lobby", -420, 280, 100, 60, root, "on_button_lobby");
        B.Button(root, "button_bet_minus", -320, -270, 60, 60, root, "on_button_bet_minus");
        B.Button(root, "button_bet_plus", -200, -270, 60, 60, root, "on_button_bet_plus");
        B.Button(root, "button_lines_minus", -120, -270, 60, 60, root, "on_button_lines_minus");
        B.Button(root, "button_lines_plus", 0, -270, 60, 60, root, "on_button_lines_plus");
        // The auto button also carries UIAutoSpinButton on the same object.
        B.Button(root, "button_auto", 280, -270, 100, 60, root, "on_button_auto").AddComponent<UIAutoSpinButton>();
        B.Button(root, "button_spin", 400, -270, 120, 80, root, "on_button_spin");
        // The boost button is added last, by ShopPrefabs.
        ShopPrefabs.AddToSlots(root);
        return root;
    }
}
