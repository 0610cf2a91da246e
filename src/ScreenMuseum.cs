/*
 * Museum screen whose lobby button and back action both load the lobby screen.
 */
using UnityEngine;

public class ScreenMuseum : ScreenBase
{
	public override EScreen GetScreenType() { return EScreen.museum; }
	
	void on_button_lobby() 
	{
		ScreenManager.load_screen(EScreen.lobby);
	}
	
	public override void Start()
	{
		base.Start();
	}
	
	public override void OnBack()
	{
		on_button_lobby();
	}
}
