/*
 * Fetches saved progress from progress/restore and gives the success callback a UserState parsed
 * from the reply. If the reply has no user object, that UserState keeps its default values.
 */
using UnityEngine;

public class PacketRestoreState : Packet
{
	
	public PacketRestoreState ()
	
		
		
		
	{
		
	}
	
	override internal string GetAddUrl ()
	
	
	
	{
		
          return "progress/restore";
		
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
				
				callbackSuccess ( new UserState(request_text), null );
				
				
				
			}
			
		}
		
	}
	
}
