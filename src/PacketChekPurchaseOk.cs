/*
 * Queries payments/has_new and reports a bool: a network error passes w.error to the error
 * callback; otherwise the success callback receives true only when the response text is exactly
 * "true", and false for anything else.
 */
using UnityEngine;

public class PacketChekPurchaseOk : Packet
{
	
	public PacketChekPurchaseOk()
	
	
	
	{
		
	}

	override internal string GetAddUrl ()
	
	
	
	{
		
		return "payments/has_new";
		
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
			
			bool create_account_success = request_text == "true";
			
			
			
			
			
			if ( this.callbackSuccess != null )
				
			{
				
				callbackSuccess ( create_account_success, null );
				
				
				
			}
			
		}
		
	}
	
}
