/*
 * Stores the player profile on the logged-in Parse user instead of in fields. Most getters read a
 * key from parseUser, and when the key is missing they write a default back before returning it;
 * setters write keys and raise the matching static events. init logs into Parse with the Facebook
 * id and token, and only after that asynchronous login succeeds are parseUser and isInited set, so
 * any accessor called earlier dereferences a null parseUser and throws. Changes stay staged on the
 * ParseUser object until SaveAsync is called, either in Check_save_data for a user with no saved
 * profile or in store_state.
 */
using UnityEngine;
using System;

using Parse;

public class PlayerFacebook : Player
{
    private System.EventHandler callbackInited;
    /// <summary>
    /// Assigned from ParseUser.CurrentUser after login; every accessor reads through it.
    /// </summary>
    private ParseUser parseUser;
    public PlayerFacebook()
    {
    }

    public override void set_last_bet_lines(int lines)
    {
        // Reading the old value can itself store the level-based default, before the new count is
        // written; onLinesCountUpdated fires only when the count actually changes.
        int old = get_last_bet_lines();
        parseUser["bet_lines"] = lines;
        if(old != lines)
            Player.UpdateLinesCountEvent(lines);
    }

    public override int get_last_bet_lines()
    {
        int num_lines = 1;
        if(!parseUser.TryGetValue<int>("bet_lines", out num_lines))
        {
            // A missing key falls back to the maximum line count for the current level, not to 1;
            // the out parameter overwrites the initial 1 in every case.
            num_lines = GameData.max_lines(get_level());
            parseUser["bet_lines"] = num_lines;
        }
        return num_lines;
    }

    public override void init(EventHandler callback)
    {
        // callback is never invoked; readiness shows only as isInited turning true after login.
        InitParseUser();
    }

    private void InitParseUser()
    {

        string fbUserID = FacebookManager.me.id;
        string parseAccessToken = FacebookManager.instance.GetAccessToken();
        DateTime parseExpiration = FacebookManager.instance.GetExpireToken();

        // If a Parse session exists under a different Facebook token, this logs out and calls
        // Login after a 2-second coroutine wait on World.instance; otherwise it logs in at once.
        if(ParseUser.CurrentUser != null && ParseFacebookUtils.AccessToken != parseAccessToken)
        {
            ParseUser.LogOut();
            World.instance.StartCoroutine(World.instance.WaitAndCall(2f, Login));
        }
        else
        {
            Login();
        }
    }

    private void Login()
    {
        string fbUserID = FacebookManager.me.id;
        string parseAccessToken = FacebookManager.instance.GetAccessToken();
        DateTime parseExpiration = FacebookManager.instance.GetExpireToken();

        // parseUser and isInited are set only in this continuation, after the login task succeeds.
        ParseFacebookUtils.LogInAsync(fbUserID, parseAccessToken, parseExpiration).ContinueWith(t =>
       {
           // When the task is faulted nothing is assigned, so isInited stays false.
           if(!t.IsFaulted)
           {
               parseUser = ParseUser.CurrentUser;
               Check_save_data();
               isInited = true;
           }
       });
    }

    private void Check_save_data()
    {
        string gems = string.Empty;
        // A missing "gems" key marks a user with no saved profile.
        if(!parseUser.TryGetValue<string>("gems", out gems))
        {
            // Each getter is called only for its side effect of writing its default onto
            // parseUser, and one SaveAsync then sends them all; a new user gets gems "10", money
            // "5000", level 1 and experience "0".
            get_achievements_count();
            get_boost_counter();
            get_crystals_count();
            get_experience();
            get_last_bet_lines();
            get_level();
            get_monets();
            get_next_bonus_time();
            get_next_wheel_time();

            get_total_bets();
            get_total_expirience();
            get_total_wins();
            get_current_theme();

            parseUser.SaveAsync();
        }
    }

    public override int get_boost_counter()
    {
        int value = 0;
        // A missing key is stored as 0, and 0 is returned.
        if(!parseUser.TryGetValue<int>("boost_counter", out value))
        {
            value = 0;
            parseUser["boost_counter"] = value;
        }
        return value;
    }

    public override void set_boost_counter(int value)
    {
        parseUser["boost_counter"] = value;
        // Raises onBoostChanged, which the base setter does not.
        BoostChanged();
    }

    public override int get_crystals_count()
    {
        string coins = string.Empty;
        // Crystals are stored as text under "gems" with "10" as the default; int.Parse throws if
        // the stored text is not an integer.
        if(!parseUser.TryGetValue<string>("gems", out coins))
        {
            coins = "10";
            parseUser["gems"] = coins;
        }
        return int.Parse(coins);
    }

    public override void update_crystals_count(int value)
    {
        // Works as read, add, write: with 10 crystals and a value of -3 it stores "7", then raises
        // the crystals change (10, 7) and a general state change.
        int oldValue = this.get_crystals_count();
        int newValue = oldValue + value;
        parseUser["gems"] = newValue.ToString();

        CrystalsCountChanged(oldValue, newValue);
        PlayerStateChanged();
    }

    public override DateTime get_next_bonus_time()
    {
        DateTime value;
        // The bonus time defaults to 3 hours ahead, and the wheel time below defaults to 24 hours
        // ahead.
        if(!parseUser.TryGetValue<DateTime>("next_bonus", out value))
        {
            value = DateTime.Now.AddHours(3);
            parseUser["next_bonus"] = value;
        }
        return value;
    }

    public override DateTime get_next_wheel_time()
    {
        DateTime value;
        if(!parseUser.TryGetValue<DateTime>("next_wheel", out value))
        {
            value = DateTime.Now.AddHours(24);
            parseUser["next_wheel"] = value;
        }
        return value;
    }

    public override void reset_next_wheel_time()
    {
        parseUser["next_wheel"] = DateTime.Now.AddHours(24);
        // Besides storing the new time, this starts the wheel timer in TimerManager; the bonus
        // reset below does the same for its timer.
        TimerManager.TimerStart(ETimer.wheel_of_fortune);
    }

    public override void reset_next_bonus_time()
    {
        parseUser["next_bonus"] = DateTime.Now.AddHours(3);
        TimerManager.TimerStart(ETimer.bonus);
    }

    public override float update_monets(float value)
    {
        float oldValue = this.get_monets();
        float newValue = oldValue + value;
        // Money is stored as text with at most two decimals, so 5000 + 1.456 is written as
        // "5001.46", while the returned value and the event carry the unrounded sum.
        parseUser["money"] = string.Format("{0:0.##}", newValue);

        PlayerStateChanged();
        MoneyChanged(oldValue, newValue);

        return newValue;
    }

    public override void buy(string pack_name)
    {
        // Hands the purchase to the price manager, then raises onBuyCoins and onPlayerStateChanged
        // as soon as BuyProccess returns.
        GameConfData.Instance.m_priceManager.BuyProccess(pack_name);
        BuyCoinsEvent();
        PlayerStateChanged();
    }

    public override float get_monets()
    {
        string coins = string.Empty;
        if(!parseUser.TryGetValue<string>("money", out coins))
        {
            // A missing balance defaults to "5000"; float.Parse reads the text back.
            coins = "5000";
            parseUser["money"] = string.Format("{0:0.##}", coins);
        }
        return float.Parse(coins);
    }

    public override void ceil_monets()
    {
        // Rounds up and stores the result, but does not raise onPlayerMoneyChanged.
        parseUser["money"] = string.Format("{0:0.##}", Mathf.Ceil(get_monets()));
    }

    public override float update_experience(float value)
    {
        float oldValue = this.get_experience();
        float newValue = oldValue + value;
        // Stored as text with two decimals, like money, and followed by onPlayerExperienceChanged.
        parseUser["experience"] = string.Format("{0:0.##}", newValue);

        ExperienceChanged(oldValue, newValue);

        return newValue;
    }

    public override float get_experience()
    {
        string value = "0";
        if(!parseUser.TryGetValue<string>("experience", out value))
        {
            value = "0";
            parseUser["experience"] = value;
        }

        return float.Parse(value);
    }

    public override void set_experience(float exp)
    {
        parseUser["experience"] = string.Format("{0:0.##}", exp);
        // Reports 0 as the old value instead of the experience it replaced.
        ExperienceChanged(0, exp);
    }

    public override float get_total_expirience()
    {
        // Passes level - 1 to experience_on_level, where the base class passes the current level;
        // at level 1 this passes 0.
        return get_experience() + GameData.experience_on_level(get_level() - 1);
    }

    public override float get_achievements_experience_start()
    {
        // Always returns 0; this class's check_new_achievements subtracts no baseline anyway.
        return 0f;
    }

    public override int update_level()
    {
        // Reads the level, adds one, stores it and raises onLevelUpdated; set_level below also
        // raises that event, unlike the base setter.
        int newLvl = this.get_level() + 1;
        parseUser["level"] = newLvl;
        UpdateLevelEvent(newLvl);

        return newLvl;
    }

    public override void set_level(int level)
    {
        parseUser["level"] = level;
        UpdateLevelEvent(level);
    }

    public override int get_level()
    {
        int value = 1;
        if(!parseUser.TryGetValue<int>("level", out value))
        {
            value = 1;
            parseUser["level"] = value;
        }
        return value;
    }

    public override int get_achievements_count()
    {
        int value = 0;
        if(!parseUser.TryGetValue<int>("achiev_count", out value))
        {
            value = 0;
            parseUser["achiev_count"] = value;
        }
        return value;
    }

    public override int update_achievements_count()
    {
        // Follows the base rules but stores the result under "achiev_count": at theme 16
        // open_next_theme fails, so a fourth achievement leaves the count pinned at 4.
        int newValue = this.get_achievements_count() + 1;
        if(newValue > 3)
        {
            bool result = open_next_theme();
            if(result)
            {
                newValue = 0;
            }
            else
            {
                newValue = 4;
            }
        }
        parseUser["achiev_count"] = newValue;
        return newValue;
    }

    public override int get_extra_wild_count()
    {
        int value = 0;
        if(!parseUser.TryGetValue<int>("wild", out value))
        {
            value = 0;
            parseUser["wild"] = value;
        }
        return value;
    }

    internal override int update_extra_wild_count(int count)
    {
        // Each extra-mark count is read, increased by count, stored under its own key, and
        // broadcast with the new total.
        int newValue = this.get_extra_wild_count() + count;
        parseUser["wild"] = newValue;
        ExtraMarksCountChangedEvent(EExtraMarkType.wild, newValue);
        return newValue;
    }

    public override int get_extra_bonus_count()
    {
        int value = 0;
        if(!parseUser.TryGetValue<int>("bonus", out value))
        {
            value = 0;
            parseUser["bonus"] = value;
        }
        return value;
    }

    internal override int update_extra_bonus_count(int count)
    {
        int newValue = this.get_extra_bonus_count() + count;
        parseUser["bonus"] = newValue;
        ExtraMarksCountChangedEvent(EExtraMarkType.bonus, newValue);
        return newValue;
    }

    public override int get_extra_scatter_count()
    {
        int value = 0;
        if(!parseUser.TryGetValue<int>("scatter", out value))
        {
            value = 0;
            parseUser["scatter"] = value;
        }
        return value;
    }

    internal override int update_extra_scatter_count(int count)
    {
        int newValue = this.get_extra_scatter_count() + count;
        parseUser["scatter"] = newValue;
        ExtraMarksCountChangedEvent(EExtraMarkType.scatter, newValue);
        return newValue;
    }

    public override int get_free_spins_count()
    {
        int value = 0;
        if(!parseUser.TryGetValue<int>("free_spins", out value))
        {
            value = 0;
            parseUser["free_spins"] = value;
        }
        return value;
    }

    internal override void set_free_spins_count(int count)
    {
        parseUser["free_spins"] = count;
        // Raises onFreeSpinCountChanged, which the base setter does not.
        UpdateFreeSpinCountEvent(count);
    }

    public override float get_last_bet()
    {
        string value = "0";
        if(!parseUser.TryGetValue<string>("bet_bet", out value))
        {
            // A missing bet defaults to the minimum bet for the current level, stored as text.
            value = string.Format("{0:0.##}", GameData.min_bet(get_level()));
            parseUser["bet_bet"] = value;
        }
        return float.Parse(value);
    }

    public override void set_last_bet(float bet)
    {
        parseUser["bet_bet"] = string.Format("{0:0.##}", bet);
    }

    public override ETheme get_last_theme()
    {
        int value = 0;
        if(!parseUser.TryGetValue<int>("last_theme", out value))
        {
            // A missing key defaults to theme 1; the stored int is cast straight to ETheme.
            value = 1;
            parseUser["last_theme"] = value;
        }
        return (ETheme)value;
    }

    public override void set_last_theme(ETheme theme)
    {
        parseUser["last_theme"] = (int)theme;
    }

    public override bool check_new_achievements()
    {
        bool newAchievement = false;

        // Uses the same index rule as the base class but measures total experience with no start
        // value; theme 2 with 1 achievement reads ach_levels[5].
        float expi = get_total_expirience();
        int index = (((int)get_last_theme() - 1) * 4) + get_achievements_count();

        if(get_last_theme() > ThemeManager.max_theme)
        {
            return false;
        }

        if(GameData.ach_levels[index] <= expi)
        {
            newAchievement = true;
        }

        return newAchievement;
    }

    public override bool open_next_theme()
    {
        int next_theme = (int)get_last_theme() + 1;

        if(next_theme < 17)
        {
            // The new last theme is stored on parseUser, but m_can_open_theme is a plain field, so
            // a pending unlock exists only for this session.
            set_last_theme((ETheme)next_theme);
            m_can_open_theme = true;

            return true;
        }

        return false;
    }

    public override bool can_open_theme()
    {
        bool value = true;
        // Retries the unlock through update_achievements_count when the count is pinned at 4;
        // comparing with true simply returns the flag.
        if(m_can_open_theme == false && get_achievements_count() == 4)
            update_achievements_count();

        return (m_can_open_theme == value);
    }

    public override void reset_flag_open_theme()
    {
        m_can_open_theme = false;
    }

    public override int num_bets()
    {
        // num_bets, update_num_bets and buy_times return 0 and store nothing.
        return 0;
    }

    public override int update_num_bets(int value)
    {
        return 0;
    }

    public override int play_times()
    {
        int value = 0;
        if(!parseUser.TryGetValue<int>("play_times", out value))
        {
            value = 0;
            parseUser["play_times"] = value;
        }
        return value;
    }

    public override int buy_times()
    {
        return 0;
    }

    public override int update_play_times()
    {
        // Reads, adds one and stores, returning the new count.
        int newValue = this.play_times() + 1;
        parseUser["play_times"] = newValue;
        return newValue;
    }

    internal override float get_bonus_coins()
    {
        return GameData.museum_bonus(get_achievements_count());
    }

    internal override void set_current_theme(ETheme theme)
    {
        parseUser["curr_theme"] = (int)theme;
    }

    internal override ETheme get_current_theme()
    {
        int value = 0;
        // The current theme defaults to 1 when missing.
        if(!parseUser.TryGetValue<int>("curr_theme", out value))
        {
            value = 1;
            parseUser["curr_theme"] = value;
        }
        return (ETheme)value;
    }

    internal override int get_wheel_purchase_bonus()
    {
        int value = 0;
        // Stored under the "wheel_discount" key, defaulting to 0.
        if(!parseUser.TryGetValue<int>("wheel_discount", out value))
        {
            value = 0;
            parseUser["wheel_discount"] = value;
        }
        return value;
    }

    internal override void set_wheel_purchase_bonus(int value)
    {
        parseUser["wheel_discount"] = value;
    }

    internal override DateTime get_first_pay_timer()
    {
        DateTime value;
        if(!parseUser.TryGetValue<DateTime>("first_pay_timer", out value))
        {
            // A missing timer defaults to 2160 minutes after now, while reset_first_pay_timer
            // moves it to 2160 minutes before now.
            value = DateTime.Now.AddMinutes(2160);
            parseUser["first_pay_timer"] = value;
        }
        return value;
    }

    internal override void reset_first_pay_timer()
    {
        parseUser["first_pay_timer"] = DateTime.Now.AddMinutes(-2160);
    }

    internal override float get_total_bets()
    {
        float value = 0f;
        // The totals are floats under "bets" and "wins"; each update reads the current total and
        // stores the sum.
        if(!parseUser.TryGetValue<float>("bets", out value))
        {
            value = 0f;
            parseUser["bets"] = value;
        }
        return value;
    }

    internal override void update_total_bets(float value)
    {
        parseUser["bets"] = get_total_bets() + value;
    }

    internal override float get_total_wins()
    {
        float value = 0f;
        if(!parseUser.TryGetValue<float>("wins", out value))
        {
            value = 0f;
            parseUser["wins"] = value;
        }
        return value;
    }

    internal override void update_total_wins(float value)
    {
        parseUser["wins"] = get_total_wins() + value;
    }

    public override void restore_state(UserState state)
    {
    }

    public override void store_state()
    {
        // Sends every change staged on parseUser, and does nothing before login has completed.
        if(parseUser != null && isInited)
            parseUser.SaveAsync();
    }

    public override WWWForm get_store_state()
    {
        WWWForm form = new WWWForm();
        return form;
    }
}
