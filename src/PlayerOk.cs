/*
 * A player variant whose state comes from a server. init sends a PacketInit, and when the reply
 * arrives it applies the returned UserState to the base class's fields before invoking the
 * caller's callback. Most mutating overrides set the need_store flag and then delegate to the base
 * implementation, while getters delegate unchanged. store_state sends the state built by
 * get_store_state through ServerHandler.SendForce only when that flag is set. Experience is
 * exchanged with the server as a total and kept locally relative to the current level.
 */
using UnityEngine;
using System;

public class PlayerOk : Player
{	
	/// <summary>
	/// Held from init until the server reply arrives, so OnGetInit can invoke it.
	/// </summary>
	EventHandler callback;
	
	/// <summary>
	/// Dirty flag that store_state checks before sending anything.
	/// </summary>
	bool need_store = false;


	public PlayerOk() : base()
	{

	}

	public override void init(EventHandler callback)
	{
		this.callback = callback;

		Packet p = new PacketInit(0);
		ServerHandler.Send(p, OnGetInit);
	}

	/// <summary>
	/// Handles the server reply to init: applies the state through OnGetSate, then invokes the
	/// callback with null arguments.
	/// </summary>
	void OnGetInit(System.Object sender, EventArgs e)
	{
		if (this == null)
			return;

		OnGetSate(sender, e);

		if (callback != null) callback(null, null);
	}


	#region Properties
	public override void set_last_bet_lines(int lines)
	{
		need_store = true;
		base.set_last_bet_lines(lines);
	}

	public override int get_last_bet_lines()
	{
		return base.get_last_bet_lines();
	}

	//-------

	

	public override DateTime get_next_bonus_time()
	{
		return base.get_next_bonus_time();
	}

	public override void reset_next_bonus_time()
	{
		base.reset_next_bonus_time();
	}

	//-------

	public override float update_monets(float value)
	{
		need_store = true;
		return base.update_monets(value);
	}

	public override float get_monets()
	{
		return base.get_monets();
	}

	public override void ceil_monets()
	{
		base.ceil_monets();
	}
	//-------

	public override float update_experience(float value)
	{
		need_store = true;

		return base.update_experience(value);
	}

	public override float get_experience()
	{
		return base.get_experience();
	}

	public override float get_achievements_experience_start()
	{
		return base.get_achievements_experience_start();
	}

	//-------

	public override int update_level()
	{
		need_store = true;
		return base.update_level();
	}

	public override int get_level()
	{
		return base.get_level();
	}

	//-------

	

	public override int get_achievements_count()
	{
		return base.get_achievements_count();
	}

	public override int update_achievements_count()
	{
		need_store = true;
		return base.update_achievements_count();
	}

	//-------

	public override int get_extra_wild_count()
	{
		return base.get_extra_wild_count();
	}

	internal override int update_extra_wild_count(int count)
	{
		need_store = true;
		return base.update_extra_wild_count(count);
	}

	//-------

	public override int get_extra_bonus_count()
	{
		return base.get_extra_bonus_count();
	}

	internal override int update_extra_bonus_count(int count)
	{
		need_store = true;
		return base.update_extra_bonus_count(count);
	}

	//-------

	public override int get_extra_scatter_count()
	{
		return base.get_extra_scatter_count();
	}

	internal override int update_extra_scatter_count(int count)
	{
		need_store = true;
		return base.update_extra_scatter_count(count);
	}

	//-------

	public override int get_free_spins_count()
	{
		return base.get_free_spins_count();
	}

	internal override void set_free_spins_count(int count)
	{
		need_store = true;
		base.set_free_spins_count(count);
	}
	#endregion

	#region Interface_GameData

	public override float get_last_bet()
	{
		return base.get_last_bet();
	}

	public override void set_last_bet(float bet)
	{
		need_store = true;
		base.set_last_bet(bet);
	}

	public override ETheme get_last_theme()
	{
		return base.get_last_theme();
	}

	//-------

	public override bool check_new_achievements()
	{
		return base.check_new_achievements();
	}

	public override bool open_next_theme()
	{
		need_store = true;
		return base.open_next_theme();
	}

	public override bool can_open_theme()
	{
		// Reports the in-memory flag_can_open_theme rather than going through the base
		// implementation.
		return flag_can_open_theme;
	}

	public override void reset_flag_open_theme()
	{

		flag_can_open_theme = false;
	}

	//------

	public override int num_bets()
	{		
		return base.num_bets();
	}

	public override int update_num_bets(int value)
	{
		need_store = true;
		return base.update_num_bets(value);
	}
	//------

	public override int play_times()
	{		
		return base.play_times();
	}

	/// <summary>
	/// Does not set need_store, so a new play count alone does not trigger a store.
	/// </summary>
	public override int update_play_times()
	{
		return base.update_play_times();
	}

	#endregion

	#region Internal_functions
	internal override float get_bonus_coins()
	{
		return base.get_bonus_coins();
	}

	internal override void set_current_theme(ETheme theme)
	{
		need_store = true;
		base.set_current_theme(theme);
	}

	internal override ETheme get_current_theme()
	{
		return base.get_current_theme();
	}
	#endregion


	#region StoreState

	public override void restore_state(UserState state)
	{
		// A null state asks the server for the saved state, which arrives asynchronously in
		// OnGetSate; a given state is applied immediately.
		if (state == null)
		{
			Packet p = new PacketRestoreState();
			ServerHandler.Send(p, OnGetSate);
		}
		else
		{
			OnGetSate(state, null);
		}
	}

	void OnGetSate(System.Object sender, EventArgs e)
	{

		// Any sender that is not a UserState is ignored.
		if (sender is UserState)
		{
			if (World.debug) Debug.LogWarning("RESTORE");
			UserState state = (UserState)sender;


			m_level = state.m_level;
			float exp_on_level = GameData.experience_on_level(m_level);

			// The server sends total experience, and subtracting experience_on_level(m_level)
			// leaves the within-level amount that get_store_state adds back. Example: a total of
			// 1500 with experience_on_level(m_level) of 1200 keeps 300.
			m_experience = state.m_experience - exp_on_level;
			m_monets = state.m_monets;
			m_last_bet_lines = state.m_last_bet_lines;
			// This goes through the set_last_bet override, so applying a restored state also sets
			// need_store.
			set_last_bet(state.m_last_bet);

			m_free_spins_count = state.m_free_spins_count;
			m_wild_count = state.m_wild_count;
			m_bonus_count = state.m_bonus_count;
			m_scatter_count = state.m_scatter_count;

			m_curr_theme = state.m_curr_theme;
			m_last_theme = state.m_last_theme;

			m_achievements_count = state.m_achievements_count;


			m_play_times = state.m_play_times;

			// With zero recorded logins, the interface language is switched to the entry at index
			// 1 of Localization.instance.languages.
			if (m_play_times == 0)
			{
				Localization.instance.currentLanguage = Localization.instance.languages[1].name;
			}

			PlayerStateChanged();
		}
	}

	
	public override void store_state()
	{
		if (!need_store)
			return;


		// The flag is cleared before sending, so any change made after this point marks the state
		// dirty again for the next call.
		need_store = false;

		store();
	}

	public override WWWForm get_store_state()
	{
		WWWForm wwwForm = new WWWForm();

		wwwForm.AddField("level", m_level);
		// Rebuilds the total experience as experience_on_level(m_level) plus the within-level
		// experience, the reverse of OnGetSate.
		float all_exp = GameData.experience_on_level(m_level);
		all_exp += get_experience();
		wwwForm.AddField("experience", all_exp.ToString());
		wwwForm.AddField("money", m_monets.ToString());	
		wwwForm.AddField("lines", m_last_bet_lines);
		wwwForm.AddField("bet", get_last_bet().ToString());
	
		wwwForm.AddField("free_spins", m_free_spins_count);
		wwwForm.AddField("wild", m_wild_count);
		wwwForm.AddField("bonus", m_bonus_count);
		wwwForm.AddField("scatter", m_scatter_count);

		wwwForm.AddField("theme", (int)m_curr_theme);
		wwwForm.AddField("prev_theme", (int)m_last_theme);

		wwwForm.AddField("artifacts_cnt", m_achievements_count);

		wwwForm.AddField("logins_cnt", m_play_times);

		

		return wwwForm;
	}

	void store()
	{
		Packet p = new PacketStoreState(get_store_state());
		// Sent with SendForce and no reply handler.
		ServerHandler.SendForce(p);
	}
	#endregion
}
