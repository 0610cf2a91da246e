/*
 * Full-screen loading overlay held in a static instance; whether its collider is enabled is what
 * isActive reports. Set(true) shows everything at full alpha and restarts the loader animation.
 * Set(false) fades the three widgets over 0.4 seconds and disables the collider and hides the
 * loader only when the main sprite's fade ends, so isActive stays true during the fade. Awake
 * shows the overlay at once, and Set does nothing outside play mode.
 */
using UnityEngine;
using System.Reflection;

[Obfuscation (Exclude = true, ApplyToMembers = true)]
public class Transition : MonoBehaviour 
{
	//components
	public UIWidget sprite;
	private static Transition instance;
	public BoxCollider collider;
	public UISprite spriteLoader;
	public UILabel labelLoading;

	private void Awake()
	{
		instance = this;
		Transition.Set(true);
		collider.enabled = true;
	}

	//activity
	public static bool isActive()
	{
		return instance.collider.enabled;
	}

	public static void Set(bool _enable)
	{
		if (!Application.isPlaying)
		{
			return;
		}
		if (_enable)
		{
			// A fade-out still running would hide the overlay again when it ends.
			foreach (TweenAlpha tween in instance.GetComponentsInChildren<TweenAlpha>(true))
				tween.enabled = false;
			instance.spriteLoader.gameObject.active = true;
			instance.spriteLoader.alpha = 1f;
			instance.spriteLoader.GetComponent<UISpriteAnimation>().Restart();
			instance.collider.enabled = true;
			instance.sprite.alpha = 1;
			instance.labelLoading.alpha = 1f;
		}
		else
		{
			TweenAlpha tweenA = TweenAlpha.Begin(instance.sprite.gameObject, 0.4f, 0f);
			// Starting from the current alpha avoids a jump when the fade begins while the overlay
			// is already partly faded.
			tweenA.from = instance.sprite.alpha;
			tweenA.eventReceiver = instance.gameObject;
			tweenA.callWhenFinished = "OnTweenDone";

			TweenAlpha tweenLoading = TweenAlpha.Begin(instance.labelLoading.gameObject, 0.4f, 0f);
			tweenLoading.from = 1f;

			TweenAlpha tweenLoadingSprite = TweenAlpha.Begin(instance.spriteLoader.gameObject, 0.4f, 0f);
			tweenLoadingSprite.from = 1f;
		}
	}

	[Obfuscation(Exclude = true)]
	private void OnTweenDone()
	{
		collider.enabled = false;			
		instance.spriteLoader.gameObject.active = false;			
	}
}
