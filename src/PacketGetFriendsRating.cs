/*
 * Requests one page of the friends leader board and hands the success callback a RatingData parsed
 * from the reply. RatingData reads either leader board list and numbers its users from 1 in array
 * order. It also keeps the caller's own friends and overall positions as strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class PacketGetFriendsRating : Packet
{

	public PacketGetFriendsRating(int page)
	{
		m_form.AddField("page", page);
	}

	override internal string GetAddUrl()
	{
		return "leader_board/friends/";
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
				callbackSuccess( new RatingData(request_text), null);
			}
		}
	}
}

public class RatingData
{
	public string my_position_friends = string.Empty;
	public string my_position_averall = string.Empty;
	
	public List<SocialUser> users = new List<SocialUser>();

	public Boolean is_friend = true;
	public RatingData(string text)
	{
		JSON json = new JSON(text.ToString());
		
		
		JSON[] users_json = null;
		
		if(json.fields.ContainsKey("leader_board"))
		{
			users_json = json.ToArray<JSON>("leader_board");
			is_friend = false;
		}
		
		// Checked second, so when both lists are present the friends list wins and is_friend ends
		// up true. With neither list, users stays empty and is_friend keeps its default of true.
		if(json.fields.ContainsKey("friends_leader_board"))
		{
			users_json = json.ToArray<JSON>("friends_leader_board");
			is_friend = true;
		}
		
		
		if(users_json != null)
		{

			int pos = 1;
			foreach(JSON user in users_json)
			{
				OdnoklassnikiUser ok_user = new OdnoklassnikiUser(user.ToJSON("user"));
				
				ok_user.position = pos++;
				
				users.Add(ok_user);
			}
		}
		
		if(json.fields.ContainsKey("leader_board_positions"))
		{
			JSON prj = json.ToJSON("leader_board_positions");
			
			my_position_friends = prj.ToString("friends");
			
			my_position_averall = prj.ToString("all");
		}
		
	}
}
