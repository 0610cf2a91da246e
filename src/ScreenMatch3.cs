/*
 * Match-3 screen: it keeps the base start behaviour, plays its own music and ignores the back
 * action.
 */
using UnityEngine;

public class ScreenMatch3 : ScreenBase {
	public override EScreen GetScreenType() { return EScreen.match3; }
	
	
	public override void Start()
	{
			base.Start();
	}
	public override void OnBack()
	{
	}
	
	public override string GetBackGroungClipName()
	{
		return "match3_music";
	}
}
