/*
 * Runs the slot-machine screen and keeps its game panel alive across screen loads. Awake takes the
 * panel parked in World.instance.gamePanelContainer, or builds one from the prefab when none is
 * parked. OnDestroy moves the panel off-screen and parks it there again for the next load. Start
 * starts the music, reports the screen as loaded, may add the first-pay button and a first-session
 * gift, and subscribes to UISlotController.OnGameMarkFound, which OnDestroy unsubscribes. While
 * the panel holds marks, CanCloseScreen blocks leaving and asks the player through a window whose
 * callback decides the exit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Игровой экран с гриблями
/// </summary>
public class ScreenSlots : ScreenBase {
    /// <summary>
    /// Owned by this screen while it lives; OnDestroy hands it back to
    /// World.instance.gamePanelContainer and clears this field.
    /// </summary>
    public UIGamePanelHandler gamePanel;
	void Awake() {
        InitGamePanel();
        WindowManager.RestoreWindowsList();
        OnePF.OpenIAB.queryInventory();
    }

    void InitGamePanel() {
        // Clearing the container after taking the panel leaves it with a single holder, and the
        // position undoes the x = -2000 parking set by OnDestroy.
        if(World.instance.gamePanelContainer != null) {
            gamePanel = World.instance.gamePanelContainer;
            gamePanel.transform.localPosition = new Vector3(0, 0, -3);
            World.instance.gamePanelContainer = null;
        } else {
            GameObject obj = Resources.Load("prefabs/game_panel") as GameObject;
            GameObject fx_obj = GameObject.Instantiate(obj) as GameObject;
            // Parenting to the ScreenManager root rather than to this screen means destroying the
            // screen does not destroy the panel with it.
            fx_obj.transform.parent = ScreenManager.get_root().transform;
            fx_obj.transform.localPosition = new Vector3(0, 0, -3);
            fx_obj.transform.localScale = Vector3.one;
            gamePanel = fx_obj.GetComponent<UIGamePanelHandler>();
        }
    }

    public override string GetBackGroungClipName() {
        // Zero free spins selects the "slot_theme" track; any other count selects "freespins".
        return (World.player.get_free_spins_count() == 0) ? "slot_theme" : "freespins";
    }

    public override float GetBackGroungVolume() {
        return 0.34f;
    }

    public override EScreen GetScreenType() {
        return EScreen.slots;
    }

    public override void Init(object init_params) {
        if (init_params != null) {
            // Only a Boolean parameter, whether true or false, clears the saved reel state and
            // shows the new-location window; null or other types leave stateBarabans untouched.
            if (init_params is Boolean) {
                UISlotController.stateBarabans = null;
                WindowManager.show_window(EGameWindow.wnd_new_location);
            }
        }
    }

    public override void Start() {
        SoundManager.PlayBackgroundMusic();
        ScreenManager.ScreenIsLoaded(GetScreenType());
        // The play count is updated before the first-session check below reads it.
        World.player.update_play_times();
        if(Window_FirstPay.CanShowWindow()) {
            ShowFirstPayButton();
        }

        // On the first play with zero experience, the player gets 100 extra wild and 100 extra
        // bonus marks along with the present window.
        if(World.player.play_times() == 1 && World.player.get_experience() == 0) {
            World.player.update_extra_wild_count(100);
            World.player.update_extra_bonus_count(100);
            WindowManager.show_window(EGameWindow.wnd_extra_marks_present);
        }

        // If a panel was parked after Awake cleared the container, it replaces gamePanel here and
        // is reactivated with all its children.
        if (World.instance.gamePanelContainer != null) {
            gamePanel = World.instance.gamePanelContainer;
            World.instance.gamePanelContainer = null;
            gamePanel.gameObject.SetActiveRecursively(true);
            
        }
        // The event is static, so this subscription must be paired with the removal in OnDestroy
        // or the destroyed screen would stay subscribed.
        UISlotController.OnGameMarkFound += OnExtraMarkFound;
    }

    void ShowFirstPayButton() {
        GameObject obj = Resources.Load("prefabs/first_pay_button") as GameObject;
        GameObject fx_obj = GameObject.Instantiate(obj) as GameObject;
        fx_obj.transform.parent = this.transform;
        fx_obj.transform.localPosition = new Vector3(-574, 254, -2);
        fx_obj.transform.localScale = Vector3.one;
    }

    void on_button_lobby() {
        ScreenManager.load_screen(EScreen.lobby, null, true);
    }

    public override void OnBack() {
        // Back first switches autospin off; only when not in auto mode and no spin is playing does
        // it go to the lobby, so during a spin it is ignored.
        if (UIAutoSpinButton.AutoMode) {
            UISlotController.instance.SetAutoSpinMode(false);
        } else {
            if (!UISlotController.isPlaying) {
                on_button_lobby();
            }
        }
    }

    void OnExtraMarkFound(EExtraMarkType markType, int count) {
        // This local shadows the gamePanel field. The add-mark window is queued only when a panel
        // exists for this mark type.
        UIGamePanelHandler gamePanel = UIGamePanelHandler.GetGamePanelByType(markType);
        if (gamePanel != null) {
            List<UIBarabanSprite> list = UISlotController.instance.GetSpritesByType(markType);
            WindowManager.add_window_to_show_list(EGameWindow.wnd_add_game_mark, list);
        }
    }

    void OnDestroy() {
        if(gamePanel != null) {
            // The panel is hidden at x = -2000 instead of destroyed, so the next slots screen's
            // Awake can reuse it.
            gamePanel.transform.localPosition = new Vector3(-2000, 0, -3);
            World.instance.gamePanelContainer = gamePanel;
            gamePanel = null;
        }
        UISlotController.OnGameMarkFound -= OnExtraMarkFound;
        FacebookManager.instance.PostScore();
        FacebookManager.instance.UpdateFriends();
    }

    public override bool CanCloseScreen() {
        // если есть игровая панель, и на ней есть марки, то предлагаем их сгореть, если игрок захотел выйти
        if (gamePanel != null && gamePanel.curr_count > 0) {
            // Returning false cancels the close, and the player's answer arrives later in
            // OnCloseStopExtraWindow.
            WindowManager.show_window(EGameWindow.wnd_stop_extra_game, null, OnCloseStopExtraWindow);
            return false;
        } else {
            return true;
        }
    }

    void OnCloseStopExtraWindow(WindowData windowData) {
        // если игрок хочет выйти, то нужно уничтожить игровую панель и выйти в лобби
        if (windowData.returnParametrs is Boolean && !(Boolean)windowData.returnParametrs) {
            // A true or non-Boolean answer does nothing, so the player stays on this screen.
            GameObject.Destroy(gamePanel.gameObject);
            ScreenManager.load_screen(EScreen.lobby);
        }
        
    }
}
