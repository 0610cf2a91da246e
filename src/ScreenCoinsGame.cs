/*
 * Coin-drop mini-game screen: Init takes the game panel handler, passes its collected sum to the
 * game handler, and then shows a start popup whose button starts the game.
 */
using UnityEngine;

public class ScreenCoinsGame : ScreenBase
{		
	public MiniGameDropCoinHandler gameHandler;
	static ScreenCoinsGame instance;

	
	public override EScreen GetScreenType() { return EScreen.coins_game; }

	public override string GetBackGroungClipName()
	{
		return "coin_theme";
	}

	public override float GetBackGroungVolume()
	{
		return 0.4f;
	}
	
	public override void OnBack()
	{

	}


	public override void Init(object init_params)
	{
		instance = this;

		// init_params must be a non-null UIGamePanelHandler, or the cast or the member access
		// throws.
		gameHandler.Init(((UIGamePanelHandler)init_params).collectSum);
		((UIGamePanelHandler)init_params).ResetCouner();

		AnimPopupSettings animPopupSettings = new AnimPopupSettings();
		animPopupSettings.windowSize = new Vector2(660f, 300f);
		animPopupSettings.buttonText = Localization.instance.Get("btn_start");
		animPopupSettings.windowText = Localization.instance.Get("lbl_coin_game_welcome");
		
		WindowManager.show_modal_window(EGameWindow.wnd_anim_popup, animPopupSettings, OnStartPress);
	}
	
	/// <summary>
	/// Popup callback: the game handler starts only once the player presses the popup button.
	/// </summary>
	void OnStartPress(WindowData wd)
	{
		gameHandler.Go();	
	}

	public static void StartGame()
	{
	}	
}
