/*
 * Posts a caller-built form to payments/collect and applies the reply to the game before notifying
 * the caller. A reply with a user object replaces the player's state. A purchase object queues one
 * confirmation window for each reward it names, then shows the queue. The success callback then
 * receives the raw response text.
 */
using UnityEngine;
using System.Collections.Generic;

public class PacketCollectPayment : Packet
{
	
	public PacketCollectPayment(WWWForm form)

		
		
		
	{
		
		m_form = form;
		
	}

	override internal string GetAddUrl ()
	
	
	
	{
		
		return "payments/collect";
		
	}
	
	override internal void ProcessResponceData (WWW w)
		
	
	
	{
		
		if ( w.error != null )
			
		{
			
			
			
			
			
			if ( this.callbackError != null  )
				
			{
				
				callbackError ( w.error, null );
				
			}
			
		}
		
		else
			
			
			
		{
			
			JSON json = new JSON ( request_text );
			
			// UserState is built from the whole response text, because its constructor looks up
			// the user key itself.
			if(json.fields.ContainsKey("user"))
			{
				World.player.restore_state(new UserState(request_text));
				
			}
			
			if(json.fields.ContainsKey("purchase"))
			{
				// Each reward key found adds its own window, so {"money":500,"wild":1} queues two
				// windows: "500 coins" and "EXTRA WILD".
				JSON purchase_json = json.ToJSON("purchase");
				
				if(purchase_json.fields.ContainsKey("money"))
				{
					Dictionary<string, string> purchase_ok_dict = new Dictionary<string, string>();
					purchase_ok_dict.Add("label2", purchase_json.ToString("money") + " coins");
					WindowManager.add_window_to_show_list(EGameWindow.wnd_purchase_ok, purchase_ok_dict, null);
				
				}
				if(purchase_json.fields.ContainsKey("wild"))
				{
					Dictionary<string, string> purchase_ok_dict = new Dictionary<string, string>();
					purchase_ok_dict.Add("label2", "EXTRA WILD");
					WindowManager.add_window_to_show_list(EGameWindow.wnd_purchase_ok, purchase_ok_dict, null);
				}
				if(purchase_json.fields.ContainsKey("scatter"))
				{
					Dictionary<string, string> purchase_ok_dict = new Dictionary<string, string>();
					purchase_ok_dict.Add("label2", "EXTRA SCATTER");
					WindowManager.add_window_to_show_list(EGameWindow.wnd_purchase_ok, purchase_ok_dict, null);
				
				}
				if(purchase_json.fields.ContainsKey("bonus"))
				{
					Dictionary<string, string> purchase_ok_dict = new Dictionary<string, string>();
					purchase_ok_dict.Add("label2", "EXTRA BONUS");
					WindowManager.add_window_to_show_list(EGameWindow.wnd_purchase_ok, purchase_ok_dict, null);
				
				}
				
				// Runs whenever a purchase object exists, even if none of the four keys matched.
				WindowManager.show_windows_list();
			}
			
			if ( this.callbackSuccess != null )
				
			{
				
				callbackSuccess ( request_text, null );
				
				
				
			}
			
		}
		
	}
	
}
