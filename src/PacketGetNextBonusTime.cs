/*
 * Queries timer/bonus and passes the reply's next_bonus integer to the success callback, or 10800
 * when the reply lacks that key. The constructor adds a fixed page field of 1 to the form.
 */
using UnityEngine;
public class PacketGetNextBonusTime : Packet
{

	public PacketGetNextBonusTime()
	{
		
		m_form.AddField("page", 1);
	}

	override internal string GetAddUrl()
	{
		return "timer/bonus";
	}

	override internal void ProcessResponceData(WWW w)
	{
		if (w.error != null)
		{
			if (this.callbackError != null)
			{
				callbackError(w.error, null);
			}
		}
		else
		{
			
			int next_bonus = 3600*3;
			
			JSON json = new JSON(request_text);
			if(json.fields.ContainsKey("next_bonus"))
			{
				next_bonus = json.ToInt("next_bonus");
				
				if(World.debug)
					Debug.LogWarning("BONUS = "+ next_bonus);
			}
			
			if (this.callbackSuccess != null)
			{
				callbackSuccess(next_bonus, null);
			}
		}
	}
}
