/*
 * Stores one player's progress in Unity PlayerPrefs: coins, experience, level, crystals, boost
 * counter, bet settings, extra symbol counts, themes, achievements and timers. Each getter reads
 * straight from storage, and most setters write the value, call PlayerPrefs.Save and then raise a
 * notification such as MoneyChanged, ExperienceChanged or UpdateLevelEvent, so listeners see
 * values that are already saved. init must run first: it seeds missing keys, including the bonus
 * and wheel timers whose getters parse a stored string. Achievements and themes are linked: every
 * four achievements open the next theme through update_achievements_count and open_next_theme, and
 * check_new_achievements measures experience gained since a recorded baseline against
 * GameData.ach_levels.
 */
using UnityEngine;
using System;

public class PlayerMobile : Player
{


	public PlayerMobile() : base()
	{

	}

	/// <summary>
	/// Seeds every missing key with a starting value and leaves existing ones alone, so progress
	/// survives restarts. GetInt returns 0 for a missing key, which is why a stored level of 0 is
	/// also reset to 1 and announced through UpdateLevelEvent. The callback is invoked
	/// synchronously with null arguments after everything is saved.
	/// </summary>
	public override void init(EventHandler callback)
	{
		if (!PlayerPrefs.HasKey(KEY_EXPERIENCE)) PlayerPrefs.SetFloat(KEY_EXPERIENCE, 0.0f);
		if (!PlayerPrefs.HasKey(KEY_MONETS)) PlayerPrefs.SetFloat(KEY_MONETS, 5000.0f);
		if (!PlayerPrefs.HasKey(KEY_LEVEL) || get_level() == 0)
		{
			PlayerPrefs.SetInt(KEY_LEVEL, 1);
			UpdateLevelEvent(1);
		}
		if (!PlayerPrefs.HasKey(KEY_NUM_BETS)) PlayerPrefs.SetInt(KEY_NUM_BETS, 0);
		// The timer keys are seeded through the reset methods, which also store the time as a
		// binary string and start the matching TimerManager timer.
		if (!PlayerPrefs.HasKey(KEY_NEXT_BONUS_TIME)) reset_next_bonus_time();
		if (!PlayerPrefs.HasKey(KEY_NEXT_WHEEL_TIME)) reset_next_wheel_time();
		if (!PlayerPrefs.HasKey(KEY_ACHIEVEMENTS_COUNT)) PlayerPrefs.SetInt(KEY_ACHIEVEMENTS_COUNT, 0);
		if (!PlayerPrefs.HasKey(KEY_EXTRA_WILD_COUNT)) PlayerPrefs.SetInt(KEY_EXTRA_WILD_COUNT, 0);
		if (!PlayerPrefs.HasKey(KEY_EXTRA_SCATTER_COUNT)) PlayerPrefs.SetInt(KEY_EXTRA_SCATTER_COUNT, 0);
		if (!PlayerPrefs.HasKey(KEY_EXTRA_BONUS_COUNT)) PlayerPrefs.SetInt(KEY_EXTRA_BONUS_COUNT, 0);
		if (!PlayerPrefs.HasKey(KEY_FREE_SPINS_COUNT)) PlayerPrefs.SetInt(KEY_FREE_SPINS_COUNT, 0);
		// The default bet is GameData.min_bet for level 1.
		if (!PlayerPrefs.HasKey(KEY_LAST_BET)) PlayerPrefs.SetFloat(KEY_LAST_BET, GameData.min_bet(1));
		if (!PlayerPrefs.HasKey(KEY_PLAY_TIMES)) PlayerPrefs.SetInt(KEY_PLAY_TIMES, 0);
		if (!PlayerPrefs.HasKey(KEY_LAST_OPENED_THEME)) PlayerPrefs.SetInt(KEY_LAST_OPENED_THEME, (int)ETheme.AfricanMask);
		if (!PlayerPrefs.HasKey(KEY_THEME)) PlayerPrefs.SetInt(KEY_THEME, (int)ETheme.AfricanMask);
		if (!PlayerPrefs.HasKey(KEY_CRYSTALS)) PlayerPrefs.SetInt(KEY_CRYSTALS, 10);
		// Must follow the level and experience seeding above, because SetStartExperience reads
		// KEY_LEVEL and KEY_EXPERIENCE.
		if (!PlayerPrefs.HasKey(KEY_ACHIEVEMENTS_EXPERIENCE_START)) SetStartExperience();

		// One-time step for installs running under this bundle identifier: the baseline is retaken
		// from the current experience and the current theme is set to AfricanMask. The marker key
		// keeps this block from running again.
		if (!PlayerPrefs.HasKey("FROM_MANIACS_TO_FULL") && GameConfData.Instance.m_BundleIdentifier == "mobi.seldatra.slotmaniacs")
		{
			//set start exp != 0 then play maniac slot and get artifact
			SetStartExperience();
			//set default theme
			PlayerPrefs.SetInt(KEY_THEME, (int)ETheme.AfricanMask);
			PlayerPrefs.SetInt("FROM_MANIACS_TO_FULL", 1);
		}

		PlayerPrefs.Save();

		isInited = true;

		if (callback != null) callback(null, null);
	}


	/// <summary>
	/// Baseline for achievement progress: experience_on_level(level - 1) plus the experience within the
	/// level.
	/// </summary>
	private void SetStartExperience()
	{
		// Example: level 3 with 120 experience stored saves experience_on_level(2) + 120.
		PlayerPrefs.SetFloat(KEY_ACHIEVEMENTS_EXPERIENCE_START, GameData.experience_on_level(PlayerPrefs.GetInt(KEY_LEVEL) - 1) + PlayerPrefs.GetFloat(KEY_EXPERIENCE));
	}

	public override int get_boost_counter()
	{
		return PlayerPrefs.GetInt(KEY_BOOST_COUNTER, 0);
	}

	public override void set_boost_counter(int value)
	{
		PlayerPrefs.SetInt(KEY_BOOST_COUNTER, value);
		PlayerPrefs.Save();
		BoostChanged();
	}

	public override int get_crystals_count()
	{
		return PlayerPrefs.GetInt(KEY_CRYSTALS, 0);
	}

	/// <summary>
	/// The value is added as a delta, so a negative value spends crystals; there is no lower bound
	/// check. Both CrystalsCountChanged(old, new) and PlayerStateChanged fire after the save.
	/// </summary>
	public override void update_crystals_count(int value)
	{
		int nOldValue = get_crystals_count();
		int nNewValue = nOldValue + value;

		PlayerPrefs.SetInt(KEY_CRYSTALS, nNewValue);
		PlayerPrefs.Save();
		CrystalsCountChanged(nOldValue, nNewValue);
		PlayerStateChanged();
	}

	#region Properties
	public override void set_last_bet_lines(int lines)
	{

		int old = get_last_bet_lines();
		
		PlayerPrefs.SetInt(KEY_LAST_BET_LINES, lines);

		PlayerPrefs.Save();

		// The value is always written, but UpdateLinesCountEvent fires only when the count
		// actually changes.
		if (old != lines) UpdateLinesCountEvent(lines);
	}

	public override int get_last_bet_lines()
	{
		// With nothing stored, this defaults to the maximum line count for the current level.
		return PlayerPrefs.GetInt(KEY_LAST_BET_LINES, GameData.max_lines(get_level()));
	}

	public override DateTime get_next_bonus_time()
	{
		// Reads back the DateTime.ToBinary value that reset_next_bonus_time saved as a decimal
		// string. It relies on init having stored the key, since an absent key yields an empty
		// string that Convert.ToInt64 cannot parse.
		return DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(KEY_NEXT_BONUS_TIME)));
	}

	public override DateTime get_next_wheel_time()
	{
		return DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(KEY_NEXT_WHEEL_TIME)));
	}

	public override void reset_next_bonus_time()
	{
		// The next bonus becomes available three hours from now in local time; the wheel below
		// uses 24 hours.
		PlayerPrefs.SetString(KEY_NEXT_BONUS_TIME, DateTime.Now.AddHours(3).ToBinary().ToString());
		PlayerPrefs.Save();
		TimerManager.TimerStart(ETimer.bonus);
	}

	public override void reset_next_wheel_time()
	{
		PlayerPrefs.SetString(KEY_NEXT_WHEEL_TIME, DateTime.Now.AddHours(24).ToBinary().ToString());
		PlayerPrefs.Save();
		TimerManager.TimerStart(ETimer.wheel_of_fortune);
	}





	public override void buy(string pack_name)
	{
		// The result of BuyProccess is not checked, so the buy counter and the BuyCoinsEvent and
		// PlayerStateChanged notifications follow every call, including one with an unknown pack
		// name.
		GameConfData.Instance.m_priceManager.BuyProccess(pack_name);

		//add stat buy times
		int times = PlayerPrefs.GetInt(KEY_BUY_TIMES, 0);
		PlayerPrefs.SetInt(KEY_BUY_TIMES, times + 1);
		PlayerPrefs.Save();

		BuyCoinsEvent();
		PlayerStateChanged();
	}

	/// <summary>
	/// Adds the delta to the saved coin total and returns the new total. PlayerStateChanged fires
	/// before MoneyChanged(old, new).
	/// </summary>
	public override float update_monets(float value)
	{
		float old = PlayerPrefs.GetFloat(KEY_MONETS);
		float v = old + value;
		PlayerPrefs.SetFloat(KEY_MONETS, v);
		PlayerPrefs.Save();

		PlayerStateChanged();
		MoneyChanged(old, v);

		return v;
	}

	public override float get_monets()
	{
		return PlayerPrefs.GetFloat(KEY_MONETS);
	}

	public override void ceil_monets()
	{
		// Rounds the balance up to a whole coin, so 1234.2 becomes 1235; no change event is
		// raised.
		float v = Mathf.Ceil(PlayerPrefs.GetFloat(KEY_MONETS));
		PlayerPrefs.SetFloat(KEY_MONETS, v);
		PlayerPrefs.Save();
	}
	//-------

	public override float update_experience(float value)
	{
		float old = PlayerPrefs.GetFloat(KEY_EXPERIENCE);
		float v = old + value;
		PlayerPrefs.SetFloat(KEY_EXPERIENCE, v);
		PlayerPrefs.Save();

		ExperienceChanged(old, v);

		return v;
	}

	

	public override float get_experience()
	{
		return PlayerPrefs.GetFloat(KEY_EXPERIENCE);
	}

	public override void set_experience(float exp)
	{	
		PlayerPrefs.SetFloat(KEY_EXPERIENCE, exp);
		PlayerPrefs.Save();
		// Listeners receive 0 as the old value, whatever the previous experience was.
		ExperienceChanged(0, exp);
	}

	public override float get_total_expirience()
	{
		// Stored experience is relative to the current level, so the total adds
		// experience_on_level of the previous level. Example: level 4 with 50 stored gives
		// experience_on_level(3) + 50.
		return get_experience() + GameData.experience_on_level(get_level() - 1);
	}

	public override float get_achievements_experience_start()
	{
		return PlayerPrefs.GetFloat(KEY_ACHIEVEMENTS_EXPERIENCE_START);
	}

	public override int update_level()
	{
		// Increments the stored level by one and leaves the experience untouched.
		int new_level = PlayerPrefs.GetInt(KEY_LEVEL) + 1;
		PlayerPrefs.SetInt(KEY_LEVEL, new_level);
		PlayerPrefs.Save();

		UpdateLevelEvent(new_level);

		return new_level;
	}

	public override int get_level()
	{

		return PlayerPrefs.GetInt(KEY_LEVEL);
	}

	public override void set_level(int level)
	{
		PlayerPrefs.SetInt(KEY_LEVEL, level);
		PlayerPrefs.Save();

		UpdateLevelEvent(level);
	}

	public override int get_achievements_count()
	{
		return PlayerPrefs.GetInt(KEY_ACHIEVEMENTS_COUNT);
	}

	public override int update_achievements_count()
	{
		// Counts achievements within the current theme. When the count passes 3, the next theme is
		// opened and the count restarts at 0; if no further theme can be opened, it is held at 4.
		// Example: count 3 becomes 4, open_next_theme succeeds, and 0 is saved and returned.
		int count = get_achievements_count() + 1;

		if (count > 3)
		{
			if (open_next_theme())
			{
				count = 0;
			}
			else
			{
				count = 4;
			}
		}
		PlayerPrefs.SetInt(KEY_ACHIEVEMENTS_COUNT, count);
		PlayerPrefs.Save();

		return count;
	}

	public override int get_extra_wild_count()
	{
		return PlayerPrefs.GetInt(KEY_EXTRA_WILD_COUNT);
	}

	public override int get_extra_bonus_count()
	{
		return PlayerPrefs.GetInt(KEY_EXTRA_BONUS_COUNT);
	}

	public override int get_extra_scatter_count()
	{
		return PlayerPrefs.GetInt(KEY_EXTRA_SCATTER_COUNT);
	}

	public override int get_free_spins_count()
	{
		return PlayerPrefs.GetInt(KEY_FREE_SPINS_COUNT);
	}



	internal override int update_extra_wild_count(int count)
	{
		// Adds count, which may be negative, to the stored wild counter and reports the new total
		// through ExtraMarksCountChangedEvent. The scatter and bonus counters below follow the
		// same pattern.
		int val = get_extra_wild_count();
		val += count;


		PlayerPrefs.SetInt(KEY_EXTRA_WILD_COUNT, val);
		PlayerPrefs.Save();

		ExtraMarksCountChangedEvent(EExtraMarkType.wild, val);

		return val;
	}

	internal override int update_extra_scatter_count(int count)
	{


		int val = get_extra_scatter_count();
		val += count;
		PlayerPrefs.SetInt(KEY_EXTRA_SCATTER_COUNT, val);
		PlayerPrefs.Save();

		ExtraMarksCountChangedEvent(EExtraMarkType.scatter, val);

		return val;
	}

	internal override int update_extra_bonus_count(int count)
	{

		int val = get_extra_bonus_count();
		val += count;
		PlayerPrefs.SetInt(KEY_EXTRA_BONUS_COUNT, val);
		PlayerPrefs.Save();

		ExtraMarksCountChangedEvent(EExtraMarkType.bonus, val);

		return val;
	}

	internal override void set_free_spins_count(int count)
	{

		// Overwrites the free spin count rather than adding to it.
		PlayerPrefs.SetInt(KEY_FREE_SPINS_COUNT, count);
		PlayerPrefs.Save();

		UpdateFreeSpinCountEvent(count);
	}
	#endregion

	#region Interface_Gamedata

	public override float get_last_bet()
	{

		return PlayerPrefs.GetFloat(KEY_LAST_BET);
	}

	public override void set_last_bet(float bet)
	{

		float old = get_last_bet();

		PlayerPrefs.SetFloat(KEY_LAST_BET, bet);
		PlayerPrefs.Save();

		BetChanged(old, bet);
	}

	public override ETheme get_last_theme()
	{
		return (ETheme)PlayerPrefs.GetInt(KEY_LAST_OPENED_THEME);
	}

	public override void set_last_theme(ETheme theme)
	{
		PlayerPrefs.SetInt(KEY_LAST_OPENED_THEME, (int)theme);
		PlayerPrefs.Save();
		LastThemeChanged(theme);
	}

	public override bool check_new_achievements()
	{
		bool result = false;
		float exp = get_total_expirience() - get_achievements_experience_start();
		// Each theme owns four consecutive entries of GameData.ach_levels, so the index is (theme
		// - 1) * 4 plus the achievements within that theme. Example: theme 3 with 2 achievements
		// gives index 10.
		int index = ((int)get_last_theme() - 1) * 4 + get_achievements_count();

		//verify if end of arts list
		if ((int)get_last_theme() > (int)ThemeManager.max_theme)
			return false;


		// An achievement is due once the experience gained since the baseline reaches the
		// threshold.
		if (GameData.ach_levels[index] <= exp)
		{
			result = true;
		}

		return result;
	}

	public override bool open_next_theme()
	{


		int next_theme = (int)get_last_theme() + 1;

		// Only theme numbers below 17 can be opened; from theme 16 the call returns false and
		// nothing is saved. On success it also sets KEY_CAN_OPEN_THEME, which can_open_theme
		// reports until reset_flag_open_theme clears it.
		if (next_theme<17)
		{
			PlayerPrefs.SetInt(KEY_LAST_OPENED_THEME, next_theme);
			PlayerPrefs.SetInt(KEY_CAN_OPEN_THEME, 1);
			PlayerPrefs.Save();
			return true;
		}


		return false;
	}

	public override bool can_open_theme()
	{
		// When the flag key has never been written but the count is stuck at 4,
		// update_achievements_count retries opening a theme, since 4 + 1 passes the limit. A
		// success sets the flag.
		if (!PlayerPrefs.HasKey(KEY_CAN_OPEN_THEME) && get_achievements_count() == 4)
		{
			update_achievements_count();
		}

		return PlayerPrefs.GetInt(KEY_CAN_OPEN_THEME, 0) == 1;
	}

	public override void reset_flag_open_theme()
	{

		PlayerPrefs.SetInt(KEY_CAN_OPEN_THEME, 0);
		PlayerPrefs.Save();
	}

	public override int num_bets()
	{

		return PlayerPrefs.GetInt(KEY_NUM_BETS);
	}

	public override int update_num_bets(int value)
	{
		int res = PlayerPrefs.GetInt(KEY_NUM_BETS) + value;
		PlayerPrefs.SetInt(KEY_NUM_BETS, res);
		PlayerPrefs.Save();

		return res;
	}

	public override int play_times()
	{

		return PlayerPrefs.GetInt(KEY_PLAY_TIMES);
	}

	public override int buy_times()
	{
		return PlayerPrefs.GetInt(KEY_BUY_TIMES, 0);
	}

	public override int update_play_times()
	{
		int times = play_times() + 1;
		PlayerPrefs.SetInt(KEY_PLAY_TIMES, times);
		PlayerPrefs.Save();
		return times;
	}
	#endregion

	#region Internal_functions
	internal override float get_bonus_coins()
	{
		// The bonus amount comes from GameData.museum_bonus, keyed by the achievements count in
		// the current theme.
		return GameData.museum_bonus(get_achievements_count());
	}

	internal override void set_current_theme(ETheme theme)
	{
		PlayerPrefs.SetInt(KEY_THEME, (int)theme);
		PlayerPrefs.Save();
	}

	internal override ETheme get_current_theme()
	{
		// Falls back to AfricanMask when no theme is stored.
		return (ETheme)PlayerPrefs.GetInt(KEY_THEME, (int)ETheme.AfricanMask);
	}

	internal override int get_wheel_purchase_bonus()
	{
		return PlayerPrefs.GetInt(KEY_WHEEL_PURCHASE_BONUS, 0);
	}

	internal override void set_wheel_purchase_bonus(int value)
	{
		PlayerPrefs.SetInt(KEY_WHEEL_PURCHASE_BONUS, value);
		PlayerPrefs.Save();
	}

	internal override DateTime get_first_pay_timer()
	{
		if (!PlayerPrefs.HasKey(KEY_FIRST_PAY_TIMER_EXPIRE))
		{
			// The first call starts a 36-hour (36 * 60 minutes) window from now and saves it;
			// later calls return the same stored expiry.
			PlayerPrefs.SetString(KEY_FIRST_PAY_TIMER_EXPIRE, DateTime.Now.AddMinutes(36 * 60).ToBinary().ToString());
			PlayerPrefs.Save();
		}
		
		return DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(KEY_FIRST_PAY_TIMER_EXPIRE)));
	}

	internal override void reset_first_pay_timer()
	{
		if (PlayerPrefs.HasKey(KEY_FIRST_PAY_TIMER_EXPIRE))
		{
			// Moves the expiry 2160 minutes (36 hours) into the past so it has already passed.
			// Nothing happens if the timer was never started.
			PlayerPrefs.SetString(KEY_FIRST_PAY_TIMER_EXPIRE, DateTime.Now.AddMinutes(-2160).ToBinary().ToString());
			PlayerPrefs.Save();
		}		
	}

	internal override float get_total_bets()
	{
		// Defaults to 1.0 when nothing is stored; total wins below does the same.
		return PlayerPrefs.GetFloat(KEY_TOTAL_BETS, 1.0f);
	}

	internal override void update_total_bets(float value)
	{
		// No PlayerPrefs.Save is called here, so the value reaches disk on the next Save made
		// elsewhere.
		PlayerPrefs.SetFloat(KEY_TOTAL_BETS, get_total_bets() + value);
	}

	internal override float get_total_wins()
	{
		return PlayerPrefs.GetFloat(KEY_TOTAL_WINS, 1.0f);
	}

	internal override void update_total_wins(float value)
	{
		PlayerPrefs.SetFloat(KEY_TOTAL_WINS, get_total_wins() + value);
	}

	#endregion
}
