/// <summary>
/// The coin game's lose window (wnd_coingame_loose). Playing round 3 again costs 5 gems, as continuing
/// the match-3 game does (the gem shop opens when short); any other close goes back to the slots.
/// </summary>
public class Window_CoinGameLoose : UIWindow
{
	public override void Init(object init_vars)
	{
		base.Init(init_vars);
		OnWindowCloseAction = on_close;
	}

	private void coin_game_again()
	{
		if (World.player.get_crystals_count() < 5)
		{
			WindowManager.show_modal_window(EGameWindow.wnd_add_gems);
		}
		else
		{
			World.player.update_crystals_count(-5);
			on_yes();
		}
	}

	private void on_close(WindowData data)
	{
		if ((bool)data.returnParametrs)
			MiniGameDropCoinHandler.instance.ReinitRound3();
		else
			ScreenManager.load_screen(EScreen.slots);
	}
}
