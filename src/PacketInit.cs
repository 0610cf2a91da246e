/*
 * Posts to init with no fields of its own. On success it builds a UserState from the reply, which
 * also stores any session_id for later requests; errors pass w.error to the error callback.
 */
using UnityEngine;

public class PacketInit : Packet
{
	
	public PacketInit ( int page )
	
	
	
	{
		
	}
	
	override internal string GetAddUrl ()
	
	
	
	{
		
		return "init";
		
	}
	
	override internal void ProcessResponceData (WWW w)
		
	
	
	{
		
		if ( w.error != null )
			
		{
			
			if ( this.callbackError != null )
				
			{
				
				callbackError ( w.error, null );
				
			}
			
		}
		
		else
			
			
			
		{
			
			JSON json = new JSON(request_text);
			
			if (this.callbackSuccess != null )
				
			{
				
				callbackSuccess ( new UserState(request_text), null ) ;
				
			}
			
		}
		
	}
	
}
