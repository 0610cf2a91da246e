/*
 * Shows the remaining time of one ETimer type on a UILabel, taken from the same object when none
 * is assigned. It looks up the timer's TimerInfo in both Awake and Start, subscribes to
 * TimerManager's start and expire events, and redraws the label every half second while that timer
 * is enabled. Once the timer is disabled the label keeps its last text. The event handlers are
 * removed in OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using Object = UnityEngine.Object;

[Obfuscation(Exclude = true, ApplyToMembers = true)]
public class TimerView:MonoBehaviour
{		
	public ETimer timerType;	
		
	public UILabel labelTimer;
	
	TimerInfo ti = null;
	
	internal bool isEnable()
	{
		return ti != null && ti.enabled; 
	}
	
	void Awake()
	{		
		if (labelTimer == null)
		{
			labelTimer = GetComponent<UILabel>();
		}
		
		TimerManager.OnTimerStart += OnTimerStart;
		TimerManager.OnTimerExpire += OnTimerExpire;
		ti = TimerManager.GetTimerInfo(timerType);			
		
		if (isEnable() && labelTimer != null)
		{
			labelTimer.text = TimerManager.GetTimerString(timerType);
		}
			
		StartCoroutine("UpdateTimer");
	}
	
	public void Start()
	{	
		ti = TimerManager.GetTimerInfo(timerType);
	}

	void OnTimerStart(ETimer timer)
	{
		if (timer == timerType)
		{			
			Play();			
		}
	}

	void OnTimerExpire(ETimer timer)
	{
		if (timer == timerType)
		{			
			Stop();			
		}
	}		

	public void Play()
	{

	}
	
	public void Stop()
	{

	}

	IEnumerator UpdateTimer()
	{		
		while(gameObject != null)
		{
			yield return new WaitForSeconds(0.5f);
			if (isEnable() && labelTimer != null)
			{
				labelTimer.text = TimerManager.GetTimerString(timerType);
			}	
		}
		yield return 0;
	}
	
	void OnDestroy()
	{		
		TimerManager.OnTimerStart -= OnTimerStart;
		TimerManager.OnTimerExpire -= OnTimerExpire;
	}

}
