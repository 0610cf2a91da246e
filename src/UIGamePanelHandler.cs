using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game panel (prefabs/game_panel) collecting one type of extra mark found on the reels. Each mark
/// adds the stake of its spin (bet x lines) to collectSum; a full panel opens the coin-drop screen
/// with itself as the parameter.
/// </summary>
public class UIGamePanelHandler : MonoBehaviour {
    static List<UIGamePanelHandler> panels = new List<UIGamePanelHandler>();

    public EExtraMarkType markType = EExtraMarkType.bonus;
    public int capacity = 10;
    public UILabel label_count;
    public int curr_count;
    public float collectSum;

    void Awake() {
        panels.Add(this);
        update_label();
    }

    void OnDestroy() {
        panels.Remove(this);
    }

    public static UIGamePanelHandler GetGamePanelByType(EExtraMarkType type) {
        return panels.Find(p => p.markType == type);
    }

    /// <summary>
    /// The marks of a closed wnd_add_game_mark, each to the panel of its type.
    /// </summary>
    internal static void add_marks(List<UIBarabanSprite> marks) {
        float stake = World.player.get_last_bet() * World.player.get_last_bet_lines();
        foreach (UIBarabanSprite sprite in marks) {
            UIGamePanelHandler panel = sprite.mark == null ? null : GetGamePanelByType(sprite.mark.markType);
            if (panel == null) continue;
            panel.curr_count++;
            panel.collectSum += stake;
            panel.update_label();
        }
        UIGamePanelHandler full = panels.Find(p => p.curr_count >= p.capacity);
        // The game opens when the spin's other windows are done, and only if they left the slots on screen.
        if (full != null)
            WindowManager.show_windows_list(() => {
                if (full != null && ScreenManager.get_current_screen() is ScreenSlots)
                    ScreenManager.load_screen(EScreen.coins_game, (object)full, false);
            });
    }

    public void ResetCouner() {
        curr_count = 0;
        collectSum = 0;
        update_label();
    }

    void update_label() {
        if (label_count != null)
            label_count.text = curr_count + "/" + capacity;
    }
}
