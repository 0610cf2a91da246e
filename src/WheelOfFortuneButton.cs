/*
 * Lobby button for the wheel. Once the player's next wheel time has passed, it shows a green play
 * label and a pulsing sprite; before that it shows a running timer and a still sprite. A click
 * opens the wheel screen and resets the wait. The wheel_of_fortune timer expiring enables the
 * button again.
 */
using UnityEngine;
using System;
public class WheelOfFortuneButton : MonoBehaviour {
	
	public UISprite wheelSprite;
	
	public BoxCollider _collider;
	public TimerView timerView;
	
	private void Awake () {
		// Removed in OnDestroy, so the static event does not keep calling a destroyed button.
		TimerManager.OnTimerExpire += OnTimerExpire;
		SetBtnEnable(World.player.get_next_wheel_time() <= System.DateTime.Now);
	}
	
	private void OnTimerExpire (ETimer timer) {
		if(timer == ETimer.wheel_of_fortune) {
			timerView.Stop();
			SetBtnEnable(true);
		}
	}
	
	private void OnClick() {
		// Clicks are ignored while the timer view is running.
		if (timerView.isEnable()) 
			return;
		update_wheel_fortune();
	}
	
	private void SetBtnEnable(bool _enable) {
		if(timerView != null && timerView.labelTimer != null) {
			if(_enable) {
				timerView.Stop();
				timerView.labelTimer.text = Localization.instance.Get("lbl_wheel_play");
				timerView.labelTimer.color = Color.green;
			} else {
				timerView.labelTimer.color = Color.white;
				timerView.Play();
			}
		}
		if(wheelSprite != null) {
			if(_enable) {
				// A PingPong tween between the current scale and 5% larger makes the pulse.
				TweenScale ts = TweenScale.Begin(wheelSprite.gameObject, 0.8f, wheelSprite.transform.localScale * 1.05f);
				ts.from = wheelSprite.transform.localScale;
				ts.style = UITweener.Style.PingPong;
			} else {
				// Disabling removes that pulse tween and restores the sprite's size and colour.
				TweenScale ts = wheelSprite.gameObject.GetComponent<TweenScale>();
				if(ts != null) {
					Destroy(ts);
				}
				wheelSprite.color = Color.white;
				wheelSprite.MakePixelPerfect();
			}
		}
	}
	
	private void update_wheel_fortune() 
	{
		// The wait is reset before the screen changes, and the button is disabled at the same
		// time.
		World.player.reset_next_wheel_time();
		SetBtnEnable(false);
		ScreenManager.load_screen(EScreen.wheel);
	}
	
	private void OnDestroy () {
		TimerManager.OnTimerExpire -= OnTimerExpire;
	}
}
