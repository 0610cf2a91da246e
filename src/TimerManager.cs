/*
 * Keeps expiry deadlines for the bonus and wheel timers and, when still pending, the
 * first-purchase timer, all read from World.player, and turns them into events. StartTimers
 * attaches the component to a given object, fills the table and checks it at once; a coroutine
 * then rechecks every 0.2 seconds. An expired timer fires OnTimerExpire and is disabled until
 * TimerStart reloads its deadline and re-enables it. The static lookups read the table through the
 * static instance, and GetTimerInfo returns null before StartTimers has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimerManager : MonoBehaviour {

	public delegate void EventTimer(ETimer value);
	public static event EventTimer OnTimerStart;
	public static event EventTimer OnTimerExpire;
	
	private Dictionary<ETimer, TimerInfo> timers = new Dictionary<ETimer, TimerInfo>();
    
	public static void TimerExpire(ETimer timer)
	{
		if (OnTimerExpire != null)
		{
			OnTimerExpire(timer);
		}
	}
	
    public static void TimerStart(ETimer timer)
    {
        TimerInfo ti = GetTimerInfo(timer);
        if (ti != null)
        {
            // Only bonus and wheel_of_fortune get a fresh deadline here; any other timer still
            // raises OnTimerStart but keeps its stored deadline and enabled state.
            switch (timer)
            {
                case ETimer.bonus:
                    ti.time = World.player.get_next_bonus_time();
                    ti.enabled = true;
                    break;
                case ETimer.wheel_of_fortune:
                    ti.time = World.player.get_next_wheel_time();
                    ti.enabled = true;
                    break;
            }
        }
        if (OnTimerStart != null)
        {
            OnTimerStart(timer);
        }
    }

	private static TimerManager instance = null;
	public static void StartTimers(GameObject parent)
	{
		if (parent != null)
		{
			// AddComponent runs Awake before returning, which already sets instance; Start and its
			// polling coroutine come later, so the immediate CheckTimers fires deadlines that are
			// already past.
			instance = parent.AddComponent<TimerManager>();
			instance.InitTimers();
			instance.CheckTimers();
		}
	}
	
	private void InitTimers()
	{		
		timers.Add(ETimer.bonus, new TimerInfo(World.player.get_next_bonus_time()));
		timers.Add(ETimer.wheel_of_fortune, new TimerInfo(World.player.get_next_wheel_time()));
		// The first-purchase timer exists only if its deadline is still ahead at startup;
		// otherwise GetTimerInfo returns null for it and it never expires.
		if(World.player.get_first_pay_timer() > DateTime.Now)
		{
			timers.Add(ETimer.first_purchase, new TimerInfo(World.player.get_first_pay_timer()));
		}
	}
	
	void Awake()
	{
		instance = this;		
	}
	
	void Start()
	{
		StartCoroutine(UpdateTimers());
	}
	
	IEnumerator UpdateTimers()
	{		
		while(gameObject != null)
		{
			yield return new WaitForSeconds(0.2f);
			CheckTimers();
		}
		yield return 0;
	}
	
	void CheckTimers()
	{		
		foreach(KeyValuePair<ETimer, TimerInfo> item in timers)
		{
			if (item.Value.enabled && DateTime.Now >= item.Value.time) 
			{
  				// Disabled before the event so each deadline raises OnTimerExpire once, even
  				// though polling continues.
  				item.Value.enabled = false;  				
  				 
				TimerExpire(item.Key);
			}
		}
	}
	
	internal static TimerInfo GetTimerInfo(ETimer timer)
	{
		if (instance == null)
		{
			return null;
		}
		foreach(KeyValuePair<ETimer, TimerInfo> item in instance.timers)
		{
			if (item.Key == timer) 
			{
				return item.Value;
			}
		}
		return null;
	}
	
	internal static string GetTimerString(ETimer timer) 
	{
		if (!instance.timers.ContainsKey(timer))
		{
			return String.Empty;
		}
		TimerInfo tri = instance.timers[timer];
		// substraction between two DateTime objects gives a TimeSpan object
        TimeSpan t = tri.time.Subtract(DateTime.Now);
        // A deadline now or in the past shows all zeros.
        if (t.TotalSeconds <= 0)
		{
            return "0:00:00";
		}

        // E.g. 1 hour 5 minutes 3 seconds left gives "1:05:03": hours unpadded, minutes and
        // seconds padded to two digits.
        return t.Hours.ToString() + ":" + t.Minutes.ToString().PadLeft(2, '0') + ":" + t.Seconds.ToString().PadLeft(2, '0');
	}

}
