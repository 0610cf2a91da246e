/*
 * Runs a three-round coin-drop mini game. Dropping a coin locks the other coins. When a SlotPrize
 * reports the coin, the other prize labels hide, and after a delay the prize is applied to
 * win_sum. The used coin then fades out and is stored, and the next round starts or the game ends.
 * Round 1 sets the win, round 2 multiplies it, and round 3 is an optional risk round that
 * multiplies the win or drops it to zero. GameOver credits the win or shows the loss windows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MiniGameDropCoinHandler : MonoBehaviour {

	public SlotPrize[] prizes;
	public DropCoinHandler[] coins;

	/// <summary>
	/// Per-round prize values: round 1 divisors, round 2 multipliers, round 3 multipliers where
	/// zero loses everything. Each prize slot takes one entry, so prizes must not exceed ten.
	/// </summary>
	private List<int> stage1 = new List<int>() {10,10,15,15,20,20,25,25,50,50};
	private List<int> stage2 = new List<int>() {1,5,5,3,3,3,2,2,2,2};
	private List<int> stage3 = new List<int>() {1,2,3,0,0,0,0,0,0,0};

	public UILabel labelWin;
	public UILabel labelProgress;

	public static Action LockCoins;
	public static Action UnlockCoins;
	public static Action RearmPrizes;

	public static MiniGameDropCoinHandler instance;

	private DropCoinHandler currentCoin = null;

	private List<DropCoinHandler> used_coins = new List<DropCoinHandler> ();

	private int currentRound = 0;
	private float base_sum = 0;
	private float win_sum = 0;
	private float win_sum_round2 = 0;
	/// <summary>
	/// Returns the win as it stood when round 3 began, not the current win_sum.
	/// </summary>
	public float GetWinSum() {
		return win_sum_round2;
	}
	public void Init(float base_sum) {
		// base_sum is floored at 50, so round-1 prizes are at least 50/50 = 1.
		this.base_sum = Mathf.Max(50, base_sum);
			IncrementRound();
	}

	void Awake() {
		instance = this;
		DropCoinHandler.OnDropCoin += OnDropCoin;
		SlotPrize.OnPrizeEvent += OnCoinPrize;

	}

	private void OnDropCoin(DropCoinHandler coin) {
		currentCoin = coin;
		if(LockCoins != null)
			LockCoins();
	}

	private void OnCoinPrize(SlotPrize prize, DropCoinHandler coin) {
		for(int i = 0; i < prizes.Length; i++) {
			if(prizes[i] != prize)
				prizes[i].HideLabel(i*0.05f);
		}
		StartCoroutine(WaitAndGoNextStage(prize));
	}

	private void UpdateWinSum(float sum) {

		// The tween animates from the old win_sum, so it must start before win_sum is overwritten.
		TweenValue.BeginUILabel (labelWin.gameObject, labelWin.transform, 1.0f, win_sum, sum, "{0:0}");
		win_sum = sum;
	}
	private void CheckWin(SlotPrize prize) {

		switch(currentRound) {
			case 1:
				UpdateWinSum(prize.count);
				break;
			case 2:
				// Round 2 keeps the win on a zero prize, while round 3 zeroes it; for example, a
				// win of 10 and a round-3 prize of 3 gives 30.
				if(prize.count > 0)
					UpdateWinSum(win_sum * prize.count);
				break;
			case 3:
				UpdateWinSum (prize.count > 0 ? win_sum*prize.count : 0);
				break;
		}
	}

	private IEnumerator WaitAndGoNextStage(SlotPrize prize) {
		yield return new WaitForSeconds(2.0f);
		CheckWin (prize);
	
		// Timing: the coin fades 2 s after the prize (0.6 s fade) and the round advances at 3 s.
		// CollectUsedCoin runs at 2.6 s and the coins are reset at 2.8 s, all before the next
		// round's label unlocks them.
		if(currentCoin != null) {
			TweenAlpha ta = TweenAlpha.Begin(currentCoin.gameObject, 0.6f, 0);
			ta.OnEndTweenAction = CollectUsedCoin;
		}

		yield return new WaitForSeconds(1.0f);

		// Round 3 ends the game after its single drop.
		if(currentRound < 3) 
			IncrementRound();
		else
			GameOver();
	
		yield return 0;
	}

	private void CollectUsedCoin (UITweener sender) {
		// Removes the finished TweenAlpha component, not the coin.
		Destroy(sender);
		currentCoin.gameObject.SetActiveRecursively(false);
		used_coins.Add(currentCoin);
		StartCoroutine(WaitAndReinitCoins());
	}


	/// <summary>
	/// ReinitCoins clears started on every used coin, so the following LockCoins freezes all coins
	/// until AnimateLabelRound fires UnlockCoins.
	/// </summary>
	private IEnumerator WaitAndReinitCoins() {
		yield return new WaitForSeconds(0.2f);
		ReinitCoins();
		if(LockCoins != null)
			LockCoins();
	}

	private void IncrementRound() {

		currentRound++;
		if(currentRound > 3)
			currentRound = 3;
		labelProgress.text = currentRound.ToString();
		InitPrizes();

		if(currentRound == 3) {
			// The win is saved for GetWinSum and ReinitRound3 only when positive; the risk
			// dialog's answer continues in Round3DialogResult.
			if(win_sum > 0f) {
				win_sum_round2 = win_sum;
			}
			
			List<Action<bool>> list = new List<Action<bool>>();
			list.Add(Round3DialogResult);
			WindowManager.show_modal_window (EGameWindow.wnd_coingame_risk, list);
		} else {
			if(RearmPrizes != null)
				RearmPrizes();
			// Round 1 shows no round label here; Go plays it.
			if(currentRound > 1) {
				StartCoroutine(WaitAndShowLabel());
			}
		}
	}


	void Round3DialogResult (bool risk) {

		if(risk) {
			if(RearmPrizes != null)
				RearmPrizes();
			AnimateLabelRound();
		}
		else {
			GameOver();
		}
	}


	private IEnumerator WaitAndShowLabel() {
		yield return new WaitForSeconds(0.2f);
		AnimateLabelRound();
	}

	private void AnimateLabelRound() {

		SoundManager.PlayFX( ("round" + currentRound) );
		UILabel labelRound = NGUITools.AddChild<UILabel>(gameObject);
		labelRound.transform.localPosition = new Vector3(0, 0, -2);
		labelRound.transform.localScale = new Vector3(1,1,1);
		labelRound.color = new Color(241/255f, 152/255f, 0.05f);
		labelRound.depth = 10;
		labelRound.font = World.GameFont;
		labelRound.effectStyle = UILabel.Effect.Shadow; 
		labelRound.text = Localization.instance.Get("lbl_round").ToUpper() + "\n" + currentRound.ToString();
		TweenScale.Begin(labelRound.gameObject, 0.1f, new Vector3(160, 160, 1));
		TweenAlpha ta = TweenAlpha.Begin (labelRound.gameObject, 0.4f, 0, 1);
		ta.OnEndTweenAction = OnEndStartShowLabelRound;

		// The label is destroyed at 2.3 s, just after its 0.4 s fade-in, 1.4 s delay and 0.4 s
		// fade-out (2.2 s).
		Destroy(labelRound.gameObject, 2.3f);

		if(UnlockCoins != null)
			UnlockCoins();
	}

	private void OnEndStartShowLabelRound(UITweener sender) {
		TweenAlpha ta = TweenAlpha.Begin (sender.gameObject, 0.4f, 1, 0);
		ta.delay = 1.4f;
		ta.ReinitDelay();
	}

	internal void Go()
	{
		AnimateLabelRound();
	}

	private void InitPrizes() {

		List<int> list = new List<int>();
		switch(currentRound) {
			case 1:
				stage1.ForEach(delegate(int obj) {
				list.Add(obj);
			});
			break;
		  case 2:
			 stage2.ForEach(delegate(int obj) {
				list.Add(obj);
			});
			break;
		  case 3:
			 stage3.ForEach(delegate(int obj) {
				list.Add(obj);
			});
			break;
		}
	
		if(currentRound == 3) {
			bool sort = true;
			while(sort)	{
			// Ten random swaps are repeated until no two non-zero multipliers are adjacent, so the
			// round-3 values 1, 2 and 3 always end up separated by zeros.
			for (var t = 0; t < 10; t++) { 
				
				var rnd1 = UnityEngine.Random.Range(0, list.Count); 
				var rnd2 =  UnityEngine.Random.Range(0, list.Count); 
				var temp = list[rnd2];
				
				list[rnd2] = list[rnd1]; 
				list[rnd1] = temp;
				
			} 
			
			int prew = 0;
			sort = false;
			list.ForEach(delegate(int val) {
					if(prew != 0 && val != 0)
						sort = true;
					prew = val;
				});
			}
			
			for(int i = 0; i < prizes.Length; i++) {
			prizes[i].Init(3,list[i]);
			}

		} else {

			// Rounds 1 and 2 draw entries without replacement. In round 1 each entry divides
			// base_sum with integer division: base 120 with entry 50 gives 2.
			for(int i = 0; i < prizes.Length; i++) {
				int index = UnityEngine.Random.Range(0, list.Count);
				int item = list[index];
				list.RemoveAt(index);
				if(currentRound == 1) {
					item = (int)base_sum / item;
				}
				prizes[i].Init(currentRound, item);
			}
		}
	}

	private void GameOver() {

		// A zero win deals the current round's prizes again and queues the skull and loss windows.
		if(win_sum == 0f) {
			InitPrizes();
			WindowManager.add_window_to_show_list(EGameWindow.wnd_skull_anim_loose);
			WindowManager.add_window_to_show_list(EGameWindow.wnd_coingame_loose);
			WindowManager.show_windows_list();
		}
		else
		{
			// A positive win is added to the player's coins and shown in a popup whose OK button
			// loads the slots screen.
			World.player.update_monets(win_sum);
		    
		    AnimPopupSettings popup = new AnimPopupSettings();
		    popup.windowSize =  new Vector2(660, 300);
		    popup.buttonText = "OK";
		    popup.windowText =  Localization.instance.Get("lbl_coin_game_win").Replace("&value", win_sum.ToString());
		    WindowManager.show_modal_window (EGameWindow.wnd_anim_popup, popup, OnOkPress);
			
		}

	}

	void OnOkPress (WindowData wd) {
	    ScreenManager.load_screen(EScreen.slots);	
	}

	/// <summary>
	/// Restarts round 3: the win goes back to win_sum_round2, the prizes are rearmed and the used
	/// coins return.
	/// </summary>
	internal void ReinitRound3()
	{
		AnimateLabelRound();
		if(UnlockCoins != null)
				UnlockCoins();
		UpdateWinSum (win_sum_round2);
		if(RearmPrizes != null)
			RearmPrizes();
		ReinitCoins();
	}

	/// <summary>
	/// Each stored coin is reactivated before ReinitCoin resets its position and fades it back in;
	/// the list is then emptied.
	/// </summary>
	private void ReinitCoins() {
		foreach(DropCoinHandler c in used_coins) {
			c.gameObject.SetActiveRecursively(true);
			c.ReinitCoin();
		}
		used_coins.Clear();
	}

	void OnDestroy() {
		DropCoinHandler.OnDropCoin -= OnDropCoin;
		SlotPrize.OnPrizeEvent -= OnCoinPrize;
	}
}
