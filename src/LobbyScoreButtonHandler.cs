/*
 * Leaderboard button. When use_g_plus is off, the component removes itself in Awake. Otherwise a
 * click checks Google Play Services support, then submits the player's total experience, rounded
 * up, to the coins leaderboard and shows it, or signs in first.
 */
using UnityEngine;

public class LobbyScoreButtonHandler : MonoBehaviour {

		public UISprite  spriteLogo;

		private void Awake() {

			if(!World.instance.use_g_plus) {
				DestroyImmediate(this);
				return;
			}
		}

		private void Start () {

			if(!World.instance.use_g_plus)
				return;
		
		}

	
		private void OnClick() {

			if(!World.instance.use_g_plus)
				return;

			on_score();
		}

		private void on_score_ok() {
			WindowManager.show_window (EGameWindow.wnd_rating_ok);
		}

		private void on_score() {
		
		  if(!NotificationUtils.supportGMS()) {
		    WindowManager.show_window (EGameWindow.wnd_update_gms);
			  return;
		  }
		
		if(NerdGPG.Instance().isSignedIn()) {
				float value = World.player.get_total_expirience();
				NerdGPG.Instance().submitScore(NerdGPG.coinsLeaderBoard, Mathf.CeilToInt(value));
				NerdGPG.Instance().showLeaderBoards(NerdGPG.coinsLeaderBoard);
		}
		else {
				NerdGPG.Instance().signIn(OnSignIn);
		}	
	}
		
	/// <summary>
	/// A successful sign-in re-enters on_score, now on the signed-in branch, and stores
	/// GPlusAutologin as 1.
	/// </summary>
	private void OnSignIn(bool success) {	
	  if(success) {
			on_score();
			PlayerPrefs.SetInt("GPlusAutologin", 1);
			PlayerPrefs.Save();
		}
	}
}
