/*
 * Main-menu button handlers. Awake instantiates the wheel bonus timer prefab as a sibling of this
 * object at a fixed local position. Start passes a "Button (promo)" object to PromoController when
 * one exists. The public on_ methods load screens, open the promo, show the rating window, submit
 * a leaderboard score or quit.
 */
using System.Reflection;
using UnityEngine;



[Obfuscation(Exclude = true)]
public class MainMenuCommands : MonoBehaviour {
	public UILabel labelTimer;

	void Awake() {
		GameObject wheelTimer = (GameObject)Instantiate(Resources.Load("prefabs/screens/screen_ext/wheel_bonus_timer"));
		wheelTimer.name = "wheel_timer";
		// Parenting to this object's parent places the timer beside the menu rather than inside
		// it.
		wheelTimer.transform.parent = transform.parent;
		wheelTimer.transform.localScale = Vector3.one;
		wheelTimer.transform.localPosition = new Vector3(246, 210, -1);
	}
	
	void Start () {
		GameObject prom = GameObject.Find("Button (promo)");
		if(prom != null) {
		    PromoController.Init(prom);
		}

	}

	[Obfuscation(Exclude = true)]
	public void	on_score_ok() {
		WindowManager.show_window (EGameWindow.wnd_rating_ok);
	}

	void Update () {
	}
	
	[Obfuscation(Exclude = true)]
	public void on_play() {
		ScreenManager.load_screen(EScreen.slots);
	
	}
	[Obfuscation(Exclude = true)]
	public void on_museum() {
		ScreenManager.load_screen(EScreen.slot_museum);		
	}
	
	[Obfuscation(Exclude = true)]
	public void on_lobby() {		
		ScreenManager.load_screen(EScreen.lobby);	
	}	
	
	[Obfuscation(Exclude = true)]
	public void on_map() {	
		ScreenManager.load_screen(EScreen.map_screen);	
	}	
	
	
	[Obfuscation(Exclude = true)]
	public void on_promo() {
				
		// The PROMO object is looked up by name and sent OpenPromo via SendMessage; without it
		// nothing happens.
		if(GameObject.Find("PROMO") != null)
				  GameObject.Find("PROMO").SendMessage("OpenPromo");
	}
	
	[Obfuscation(Exclude = true)]
	public void on_score() {
		
		if(!NotificationUtils.supportGMS()) {
		    WindowManager.show_window (EGameWindow.wnd_update_gms);
			return;
		}
		
		if(NerdGPG.Instance().isSignedIn()) {

				// The score is the experience needed to reach the current level plus the
				// experience gained within it, rounded up before submission.
				float value = GameData.experience_on_level(World.player.get_level());
				value += World.player.get_experience();
				NerdGPG.Instance().submitScore(NerdGPG.coinsLeaderBoard, Mathf.CeilToInt(value));
				NerdGPG.Instance().showLeaderBoards(NerdGPG.coinsLeaderBoard);
		}
		else {
				NerdGPG.Instance().signIn(OnSignIn);
		}	
	}
	
	[Obfuscation(Exclude = true)]
	private void OnSignIn(bool success) {
	
		// A successful sign-in re-enters on_score, now on the signed-in branch, and stores
		// GPlusAutologin as 1.
		if(success) {
			on_score();
	
			PlayerPrefs.SetInt("GPlusAutologin", 1);
			PlayerPrefs.Save();
		}
		
	}
		
	[Obfuscation(Exclude = true)]
	public void on_exit() {
		Application.Quit();
	}
	
}
