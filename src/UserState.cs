/*
 * Holds a snapshot of the player's saved state, parsed from the user object in a server reply.
 * Without that object the constructor returns early, leaving level 1, both themes green and every
 * other field zero. When the object holds session_id, it is stored in ServerHandler.ss so that
 * later requests send it.
 */
using UnityEngine;

public class UserState
{
	
	public float m_experience;
	
	public float m_monets;
	
	public int m_last_bet_lines;
	
	public float m_last_bet;
	
	public int m_free_spins_count;
	
	public int m_wild_count;
	
	public int m_bonus_count;
	
	public int m_scatter_count;
	
	public int m_achievements_count;
	
	public int m_play_times;
	
	public int m_level = 1;
	
	public ETheme m_curr_theme = ETheme.green;
	
	public ETheme m_last_theme = ETheme.green;
	
	public UserState ( string responce )
	
	
	
	{
		
		JSON user_json;
		
		JSON json = new JSON ( responce );
		
		if ( json.fields.ContainsKey ( "user" ) )
			
		{
			
			user_json = json.ToJSON ( "user" );
			
		}
		
		else
			
		{
			
			return;
			
		}
		
		// Each value is read by a direct key lookup, and what a missing key yields depends on
		// JSON.
		m_level = user_json.ToInt ( "level" );
		
		m_experience = user_json.ToFloat ( "experience" );
		
		m_monets = user_json.ToFloat ( "money" );
		
		m_last_bet_lines = user_json.ToInt ( "lines" );
		
		m_last_bet = user_json.ToFloat ( "bet" );
		
		m_free_spins_count = user_json.ToInt ( "free_spins" );
		
		m_wild_count = user_json.ToInt ( "wild" );
		
		m_bonus_count = user_json.ToInt ( "bonus" );
		
		m_scatter_count = user_json.ToInt ( "scatter" );
		
		// Theme numbers are cast straight to ETheme with no range check.
		m_curr_theme = ( ETheme ) user_json.ToInt ( "theme" );
		
		m_last_theme = ( ETheme ) user_json.ToInt ( "prev_theme" );
		
		m_achievements_count = user_json.ToInt ( "artifacts_cnt" );
		
		m_play_times = user_json.ToInt ( "logins_cnt" );
		
		if ( user_json.fields.ContainsKey ( "session_id" ) )
			
		{
			
			ServerHandler.ss = user_json.ToString ( "session_id" );
			
		}
		
	}
	
}
