using System;

/// <summary>
/// Deadline and on/off state for one countdown.
/// </summary>
public class TimerInfo
{
	public DateTime time; // expired time mark
	public bool enabled = true; // true = timer enabled (timer will be expired after this time), false = timer not enabled (never expired)
	
	public TimerInfo(DateTime time)
	{
		this.time = time;
	}
}
