/*
 * Requests one page of the overall leader board. A successful reply is parsed into RatingData,
 * which takes its users from the leader_board key and sets is_friend to false.
 */
using UnityEngine;

public class PacketGetOverallRating : Packet
{

	public PacketGetOverallRating(int page)
	{
		m_form.AddField("page", page);
	}

	override internal string GetAddUrl()
	{
		return "leader_board/all";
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

			if (this.callbackSuccess != null)
			{
				
				callbackSuccess(new RatingData(request_text), null);
			}
		}
	}
}
