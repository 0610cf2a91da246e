/*
 * Sends a caller-built progress form to progress/store, and ServerHandler runs Cript on this
 * packet type before sending. A successful reply reaches the success callback as raw text.
 */
using UnityEngine;

public class PacketStoreState : Packet
{
	
	public PacketStoreState ( WWWForm form )
	
	
	
	{
		
		m_form = form;
		
	}
	
	override internal string GetAddUrl ()
	
	
	
	{
		
		return "progress/store";
		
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
			
			if ( this.callbackSuccess != null )
				
			{
				
				callbackSuccess ( request_text, null );
				
				
				
			}
			
		}
		
	}
	
}
