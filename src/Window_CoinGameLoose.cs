/// <summary>
/// The coin game's lose window (wnd_coingame_loose): yes plays round 3 again; any other close goes back
/// to the slots.
/// </summary>
public class Window_CoinGameLoose : UIWindow
{
	public override void Init(object init_vars)
	{
		base.Init(init_vars);
		OnWindowCloseAction = on_close;
	}

	private void on_close(WindowData data)
	{
		if ((bool)data.returnParametrs)
			MiniGameDropCoinHandler.instance.ReinitRound3();
		else
			ScreenManager.load_screen(EScreen.slots);
	}
}
