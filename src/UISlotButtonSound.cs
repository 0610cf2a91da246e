/*
 * Plays the sound effect named by audio_clip_name through SoundManager when the NGUI event chosen
 * by trigger occurs: hover enter or leave, press or release, or click. Every handler does nothing
 * while the component is disabled.
 */
using UnityEngine;
using System.Reflection;

[AddComponentMenu("Game/UI/Slot Button Sound")]
[ExecuteInEditMode]
[Obfuscation(Exclude = true)]
public class UISlotButtonSound : MonoBehaviour
{
	#region Types

	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
	}

	#endregion

	#region Consts

	[SerializeField] string audio_clip_name = string.Empty;

	#endregion
 
	#region Public Fields

	public AudioClip audioClip;
	public Trigger trigger = Trigger.OnClick;

	#endregion

	#region Event Handlers

	[Obfuscation(Exclude = true)]
	void OnHover (bool isOver)
	{
		if (!enabled) return;
		
		// OnMouseOver plays on hover enter and OnMouseOut on hover leave; other trigger values are
		// ignored by this handler.
		if ((isOver && trigger == Trigger.OnMouseOver) ||
		    (!isOver && trigger == Trigger.OnMouseOut))
		{
			if(audio_clip_name != null)
			{
				SoundManager.PlayFX(audio_clip_name);
			}
		}
	}

	[Obfuscation(Exclude = true)]
	void OnPress (bool isPressed)
	{
		if (!enabled) return;
		
		// OnPress plays when the button goes down and OnRelease when it comes up.
		if ((isPressed  && trigger == Trigger.OnPress) ||
		    (!isPressed && trigger == Trigger.OnRelease))
		{
			if(audio_clip_name != null)
			{
				SoundManager.PlayFX(audio_clip_name);
			}
		}
	}

	[Obfuscation(Exclude = true)]
	void OnClick ()
	{
		// Only the OnClick trigger reacts to clicks.
		if (enabled && (trigger == Trigger.OnClick) && audio_clip_name != null)
		{
			SoundManager.PlayFX(audio_clip_name);
		}
	}

	#endregion
}
