/*
 * Runs a six-sector fortune wheel. Init records the static instance, makes the push button pulse
 * and fills the sector prizes. A press disables the button and tweens the wheel over 5 seconds by
 * two full turns plus a random sector offset and jitter, with SetRotation applying each value to
 * the z angle. Half a second after the tween ends, the sector is derived from the final angle and
 * the arrow, the prize is credited and a win window opens. OnClose loads the lobby on a true
 * answer. Replay re-arms the live instance and flags it so the stored purchase bonus is not reset
 * first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenWheel : ScreenBase {
	public enum EWheelPrize {
		none = 0,
		coins = 1,
		gems = 2,
		discount = 3,
		extrapack = 4,
		scatter = 5,
		wild = 6,
        bonus = 7
	}
	
	[System.Serializable]
	public class WheelPrize {
		public EWheelPrize prizeType;
		public UITexture texture;
		public UILabel label;
		public int count;
	}
	
	/// <summary>
	/// Sectors 0 to 5 in angle order; WaitAndCalcReward indexes this array directly, and
	/// GeneratePrizes changes the prize type only of sector 2.
	/// </summary>
	public WheelPrize[] prizes;
	public Transform wheel;
	public UIButton buttonPush;
	public FortuneArrowHandler arrow;
	
	/// <summary>
	/// Carries the wheel angle between spins. The start value of 30 is the middle of sector 0,
	/// which covers 0 to 60 degrees.
	/// </summary>
	float currentAngle = 30f;
	/// <summary>
	/// Multipliers for the sector 4 coin prize, chosen at random in GeneratePrizes.
	/// </summary>
	float[] coinsCoeffs = new float[3] {0.5f, 1, 2};
	
	public static ScreenWheel instance;
	
	/// <summary>
	/// Discount won on this screen, kept so OnClose can apply it again.
	/// </summary>
	int wheel_purchase_bonus;
    bool isReplay;
	
	#region Обработка событий
	public override EScreen GetScreenType() {
		return EScreen.wheel;
	}
	
	/// <summary>
	/// With an empty OnBack and CanCloseScreen returning false, the wheel can be left only through
	/// OnClose.
	/// </summary>
	public override void OnBack() {
	}
	
	public override bool CanCloseScreen() {
		return false;
	}
	
	void on_push() {
		SetButtonEnable(false);
		Go();
	}
	
	#endregion
	
	#region Вращение колеса
	public override void Init(object init_params) {
		// Replay does nothing until Init has set this instance.
		instance = this;					
		InitWheel();
	}
	
	void InitWheel() {
		SetButtonEnable(true);
		GeneratePrizes();
	}
	
	public static void Replay() {
		if(instance != null) {
            instance.isReplay = true;
			instance.InitWheel();
		}
	}
	/// <summary>
	/// Устанавливаем возможность нажать кнопку.
	/// </summary>
	/// <param name="_enable"></param>
	void SetButtonEnable(bool _enable) {
		// Disabling the collider blocks further presses, and resetting the scale keeps a stopped
		// pulse from leaving the button enlarged.
		buttonPush.GetComponent<BoxCollider>().enabled = _enable;
		buttonPush.transform.localScale = Vector3.one;
		if(_enable) {
			TweenScale tween = TweenScale.Begin(buttonPush.gameObject, 1f, Vector3.one * 1.1f);
			tween.from = Vector3.one;
			tween.style = UITweener.Style.PingPong;
		} else {
			TweenScale tween = buttonPush.GetComponent<TweenScale>();
			if(tween != null) {
				Destroy(tween);
			}
		}		
	}
	/// <summary>
	/// Крутим колесо
	/// </summary>
	void Go() {
		// The integer Range gives 0 to 5 sectors; from 30 with 3 sectors and +10 jitter, the
		// target is 30 + 720 + 180 + 10 = 940, which reads back as 220.
		float targetRotation = currentAngle + 360 * 2 + Random.Range(0,6) * 60 + Random.Range(-34f, 34f);
		TweenValue tween = TweenValue.Begin(wheel.gameObject, 5, targetRotation);
		tween.from = currentAngle;
		tween.method = UITweener.Method.EaseOut;
		// The tween is pointed at this object and the name "SetRotation", so that method's name
		// must stay in step with this string.
		tween.target = transform;
		tween.customFunction = "SetRotation";				
		tween.OnEndTweenAction = OnEndRotation;
	}

	void SetRotation(float angle) {
		Vector3 eulers = wheel.transform.localEulerAngles;
		eulers.z = angle;
		wheel.transform.localEulerAngles = eulers;
	}

	void OnEndRotation(UITweener sender) {
		
		// Unity returns localEulerAngles in 0 to 360, so the next spin starts from the wrapped
		// angle, for example 220 instead of 940.
		currentAngle = wheel.transform.localEulerAngles.z;
		StartCoroutine(WaitAndCalcReward());
	}
	
	IEnumerator WaitAndCalcReward() {
		yield return new WaitForSeconds(0.5f);
		// For example, 220 / 60 floors to sector 3.
		int prizeId = (int)(Mathf.FloorToInt(currentAngle / 60));
		// A tilted arrow that is triggered counts as pointing at the previous sector, and sector 0
		// then wraps to 5 below.
		if(arrow.transform.localEulerAngles.z != 0 && arrow.isTrigged) {
			prizeId--;
		}
		
		if(prizeId < 0) {
			prizeId = 5;
		}
		
		AddAndShowWin(prizes[prizeId]);
		yield return 0;
	}
#endregion	

	/// <summary>
	/// Sectors 0, 1, 3 and 5 get fixed counts of 10, 30, 30 and 30; sector 2 is random, and sector
	/// 4 scales the player's bonus coins.
	/// </summary>
	void GeneratePrizes() {
		prizes[0].count = 10;
		prizes[0].label.text = "+" + prizes[0].count;
		
		prizes[1].count = 30;
		prizes[1].label.text = "+" + prizes[1].count;
		
		// generate prize for 2 sector
		EWheelPrize prizeType = (EWheelPrize)((Random.Range(0,100) < 70) ? (int)EWheelPrize.discount : (int)EWheelPrize.extrapack);
		prizes[2].prizeType = prizeType;
		// A discount is 50, 100 or 150; an extra pack is always 10.
		prizes[2].count = (prizeType == EWheelPrize.discount) ? Random.Range(1, 4) * 50 : 10;
		if(prizeType == EWheelPrize.discount) {
			prizes[2].label.text = Localization.instance.GetEx("lbl_discount") + "\n +" + prizes[2].count + "%";
		} else {
			prizes[2].label.text = "EXTRA PACK" + "\n+" + prizes[2].count;
		}
		
		prizes[3].count = 30;
		prizes[3].label.text = "+" + prizes[3].count;
		
		// For example, 75 bonus coins times 0.5 gives 37.5, which is truncated to 37.
		int coinsCount = (int)((World.player.get_bonus_coins()) * coinsCoeffs[Random.Range(0,3)]);
		prizes[4].count = coinsCount;
		prizes[4].label.text = "+" + prizes[4].count;
		
		prizes[5].count = 30;
		prizes[5].label.text = "+" + prizes[5].count;
	}
	
	void AddAndShowWin(WheelPrize prize) {
        // Only a first spin clears the purchase bonus before crediting. A replay keeps the earlier
        // bonus unless the new prize is a discount.
        if (!isReplay) {
		    World.player.set_wheel_purchase_bonus(0);
        }
		switch (prize.prizeType) {
		case EWheelPrize.gems:
			World.player.update_crystals_count(prize.count);
			break;
		case EWheelPrize.coins:
			World.player.update_monets(prize.count);
			break;
		case EWheelPrize.discount:
			wheel_purchase_bonus = prize.count;
			World.player.set_wheel_purchase_bonus(prize.count);
			break;
		case EWheelPrize.extrapack:
			World.player.update_extra_bonus_count(prize.count);
			World.player.update_extra_scatter_count(prize.count);
			World.player.update_extra_wild_count(prize.count);
			// An extra pack grants the same count to bonus, scatter and wild marks.
			break;
        case EWheelPrize.bonus:
            World.player.update_extra_bonus_count(prize.count);
            break;
        case EWheelPrize.scatter:
            World.player.update_extra_scatter_count(prize.count);
            break;
        case EWheelPrize.wild:
            World.player.update_extra_wild_count(prize.count);
            break;
		default:
			break;
		}
		WindowManager.show_window(EGameWindow.wnd_win_wheel_fortune, prize, OnClose);
	}
	
	void OnClose(WindowData sender) {
		// Expects the window to return a bool. A false answer keeps the wheel screen open.
		if((bool)sender.returnParametrs) {
			World.player.set_wheel_purchase_bonus(wheel_purchase_bonus);
			ScreenManager.load_screen( EScreen.lobby);
		}
	}
}
