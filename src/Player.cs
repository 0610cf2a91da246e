/*
 * Defines the abstract player profile that slot gameplay reads and updates: monets, crystals,
 * experience, level, bets, extra marks, free spins, theme progress and timers. The base class
 * keeps each value in a protected field behind a virtual getter and setter, so a subclass can
 * override the accessors to store values elsewhere. Static events announce changes to any
 * listener, and the static raiser methods invoke each event only when it has subscribers.
 * Achievement progress drives theme unlocking: update_achievements_count calls open_next_theme
 * once a theme's fourth achievement is reached, and can_open_theme retries that when the count was
 * left pinned at 4.
 */
using UnityEngine;
using System;

public abstract class Player
{
    public const int LEVEL_5 = 5;
    public const int LEVEL_10 = 10;
    public const int LEVEL_15 = 15;
    public const int LEVEL_20 = 20;

    /// <summary>
    /// Key names for PlayerPrefs storage; reset writes a subset of them.
    /// </summary>
    public const string KEY_CAN_OPEN_THEME = "CAN_OPEN_THEME";
    public const string KEY_LAST_OPENED_THEME = "LAST_OPENED_THEME";
    public const string KEY_EXPERIENCE = "EXPERIENCE";
    public const string KEY_CRYSTALS = "CRYSTALS";
    public const string KEY_MONETS = "MONETS";
    public const string KEY_LEVEL = "LEVEL";
    public const string KEY_NUM_BETS = "NUM_BETS";
    public const string KEY_NEXT_BONUS_TIME = "NEXT_BONUS_TIME";
    public const string KEY_NEXT_WHEEL_TIME = "NEXT_WHEEL_TIME";

    public const string KEY_TOTAL_BETS = "TOTAL_BETS";
    public const string KEY_TOTAL_WINS = "TOTAL_WINS";

    public const string KEY_ACHIEVEMENTS_COUNT = "ACHIEVEMENTS_COUNT";
    public const string KEY_EXTRA_WILD_COUNT = "EXTRA_WILD_COUNT";
    public const string KEY_EXTRA_SCATTER_COUNT = "EXTRA_SCATTER_COUNT";
    public const string KEY_EXTRA_BONUS_COUNT = "EXTRA_BONUS_COUNT";
    public const string KEY_FREE_SPINS_COUNT = "FREE_SPINS_COUNT";

    public const string KEY_LAST_BET = "LAST_BET";
    public const string KEY_PLAY_TIMES = "PLAY_TIMES";
    public const string KEY_BUY_TIMES = "BUY_TIMES";
    public const string KEY_LAST_BET_LINES = "LAST_BET_LINES";
    public const string KEY_THEME = "CURRENT_THEME";

    public const string KEY_ACHIEVEMENTS_EXPERIENCE_START = "ACHIEVEMENTS_EXPERIENCE_START";
    public const string KEY_FIRST_PAY_TIMER_EXPIRE = "FIRST_PAY_TIMER_EXPIRE";

    public const string KEY_BOOST_COUNTER = "BOOST_COUNTER";

    public const string KEY_WHEEL_PURCHASE_BONUS = "WHEEL_PURCHASE_BONUS";

    /// <summary>
    /// The base class never sets this; subclasses set it once their backing store is ready.
    /// </summary>
    public bool isInited;
    public Player m_player;

    /// <summary>
    /// The int, mark and theme event shapes carry only the new value, while the pair shapes further
    /// down carry the old and new values.
    /// </summary>
    public delegate void Event();
    public delegate void EventInt(int level);
    public delegate void EventExtraMark(EExtraMarkType markType, int count);
    public delegate void EventTheme(ETheme theme);

    /// <summary>
    /// The events are static, so listeners hear changes from whichever Player instance raises them,
    /// and a static event keeps its subscribers reachable until they unsubscribe.
    /// </summary>
    public static event EventInt onLevelUpdated;
    public static event EventInt onLinesCountUpdated;
    public static event EventInt onFreeSpinCountChanged;
    public static event EventExtraMark onExtraMarksCountChanged;
    public static event Event onPlayerInited;
    public static event Event onPlayerStateChanged;

    public delegate void EventFloatFloat(float oldValue, float newValue);
    public static event EventFloatFloat onPlayerExperienceChanged;
    public static event EventFloatFloat onPlayerMoneyChanged;
    public static event EventFloatFloat onPlayerBetChanged;
    public delegate void EventIntInt(int oldValue, int newValue);
    public static event EventIntInt onCrystalsCountChanged;
    public static event Event onBoostChanged;
    public static event Event onBuyCoins;

    public static event EventTheme onLastThemeOpened;
    // ==========
    protected int m_last_bet_lines = 1;
    protected int m_level = 1;

    protected DateTime m_next_bonus_time;
    protected DateTime m_next_wheel_time;
    protected float m_monets;
    protected int m_crystals;

    protected float m_experience;
    protected float m_achievements_experience_start;

    protected int m_achievements_count;

    protected int m_wild_count;
    protected int m_bonus_count;

    protected int m_boost_counter;

    protected int m_scatter_count;
    protected int m_free_spins_count;
    protected float m_last_bet;
    //protected ETheme
    protected ETheme m_last_theme = ETheme.green;
    protected ETheme m_curr_theme = ETheme.green;
    //protected bool
    protected bool m_can_open_theme;
    protected int m_num_bets;
    protected int m_play_times;

    protected int m_buy_times;

    protected int m_wheel_purchase_bonus;
    protected DateTime m_first_purchase_timer;

    protected bool flag_can_open_theme = false;

    protected float m_total_bets;
    protected float m_total_wins;

    public static void UpdateLevelEvent(int lvl)
    {
        // The null check makes the call a no-op when there are no handlers and avoids a
        // NullReferenceException; every raiser below uses the same pattern.
        if(onLevelUpdated != null)
            onLevelUpdated(lvl);
    }

    public static void UpdateLinesCountEvent(int count)
    {
        if(onLinesCountUpdated != null)
            onLinesCountUpdated(count);
    }

    public static void UpdateFreeSpinCountEvent(int count)
    {
        if(onFreeSpinCountChanged != null)
            onFreeSpinCountChanged(count);
    }

    public static void ExtraMarksCountChangedEvent(EExtraMarkType markType, int count)
    {
        if(onExtraMarksCountChanged != null)
            onExtraMarksCountChanged(markType, count);
    }

    public static void PlayerStateChanged()
    {
        if(onPlayerStateChanged != null)
            onPlayerStateChanged();
    }

    public static void CrystalsCountChanged(int oldValue, int newValue)
    {
        if(onCrystalsCountChanged != null)
            onCrystalsCountChanged(oldValue, newValue);
    }

    public static void BoostChanged()
    {
        if(onBoostChanged != null)
            onBoostChanged();
    }

    public static void BuyCoinsEvent()
    {
        if(onBuyCoins != null)
            onBuyCoins();
    }

    public static void ExperienceChanged(float oldValue, float newValue)
    {
        // Listeners get both old and new values, so they can work out the change; for example,
        // going from 100 to 150 is a gain of 50.
        if(onPlayerExperienceChanged != null)
            onPlayerExperienceChanged(oldValue, newValue);
    }

    public static void MoneyChanged(float oldValue, float newValue)
    {
        if(onPlayerMoneyChanged != null)
            onPlayerMoneyChanged(oldValue, newValue);
    }

    public static void BetChanged(float oldValue, float newValue)
    {
        if(onPlayerBetChanged != null)
            onPlayerBetChanged(oldValue, newValue);
    }

    public static void LastThemeChanged(ETheme theme)
    {
        if(onLastThemeOpened != null)
            onLastThemeOpened(theme);
    }

    public static void PlayerInited()
    {
        if(onPlayerInited != null)
            onPlayerInited();
    }

    // ===========

    public virtual void set_last_bet_lines(int lines)
    {
        m_last_bet_lines = lines;
    }

    public virtual int get_last_bet_lines()
    {
        return m_last_bet_lines;
    }

    public virtual void init(EventHandler callback)
    {
        // Completes at once by invoking callback with a null sender and null args, and a null
        // callback throws; PlayerFacebook replaces this with an asynchronous login.
        callback(null, null);
    }

    private void reset()
    {
        // Writes the starting profile straight to PlayerPrefs and then saves it: zero experience
        // and counters, 5000 monets, level 1, theme 1 as both last and current theme, no plays,
        // and the minimum bet for level 1.
        PlayerPrefs.SetFloat(KEY_EXPERIENCE, 0f);
        PlayerPrefs.SetFloat(KEY_ACHIEVEMENTS_EXPERIENCE_START, 0f);
        PlayerPrefs.SetFloat(KEY_MONETS, 5000);
        PlayerPrefs.SetInt(KEY_LEVEL, 1);
        PlayerPrefs.SetInt(KEY_NUM_BETS, 0);

        PlayerPrefs.SetInt(KEY_ACHIEVEMENTS_COUNT, 0);
        PlayerPrefs.SetInt(KEY_EXTRA_WILD_COUNT, 0);
        PlayerPrefs.SetInt(KEY_EXTRA_BONUS_COUNT, 0);
        PlayerPrefs.SetInt(KEY_EXTRA_SCATTER_COUNT, 0);
        PlayerPrefs.SetInt(KEY_FREE_SPINS_COUNT, 0);

        PlayerPrefs.SetInt(KEY_LAST_OPENED_THEME, 1);
        PlayerPrefs.SetInt(KEY_THEME, 1);

        // reset_next_bonus_time is virtual, so the bonus timer goes to the field or to whatever
        // store the subclass uses, not to PlayerPrefs.
        reset_next_bonus_time();

        PlayerPrefs.SetFloat(KEY_LAST_BET, GameData.min_bet(1));
        PlayerPrefs.SetInt(KEY_PLAY_TIMES, 0);
        PlayerPrefs.Save();
    }

    public virtual int get_boost_counter()
    {
        return m_boost_counter;
    }

    public virtual void set_boost_counter(int value)
    {
        m_boost_counter = value;
    }

    public virtual int get_crystals_count()
    {
        return m_crystals;
    }

    public virtual void update_crystals_count(int value)
    {
        // Adds value, so a negative value spends crystals; this sets no lower bound and raises no
        // event.
        m_crystals += value;
    }

    public virtual DateTime get_next_bonus_time()
    {
        return m_next_bonus_time;
    }

    public virtual DateTime get_next_wheel_time()
    {
        return m_next_wheel_time;
    }

    public virtual void reset_next_wheel_time()
    {
        // Uses local time, 24 hours from now; the bonus timer below is set 3 hours ahead the same
        // way.
        m_next_wheel_time = DateTime.Now.AddHours(24);
    }

    public virtual void reset_next_bonus_time()
    {
        m_next_bonus_time = DateTime.Now.AddHours(3);
    }

    public virtual float update_monets(float value)
    {
        // Returns the new total: 5000 plus -250 gives 4750. A negative balance is not prevented
        // here.
        m_monets += value;
        return m_monets;
    }

    public virtual void buy(string pack_name)
    {

    }

    public virtual float get_monets()
    {
        return m_monets;
    }

    public virtual void ceil_monets()
    {
        // Rounds fractional monets up, so 12.3 becomes 13.
        m_monets = Mathf.Ceil(m_monets);
    }

    public virtual float update_experience(float value)
    {
        m_experience += value;
        return m_experience;
    }

    public virtual float get_experience()
    {
        return m_experience;
    }

    public virtual void set_experience(float exp)
    {
        m_experience = exp;
    }

    public virtual float get_total_expirience()
    {
        // Adds GameData.experience_on_level for the current level to m_experience;
        // check_new_achievements measures this total.
        return m_experience + GameData.experience_on_level(get_level());
    }

    public virtual float get_achievements_experience_start()
    {
        return m_achievements_experience_start;
    }

    public virtual int update_level()
    {
        // Increments the level and raises onLevelUpdated with the new value, whereas set_level
        // assigns without raising any event.
        m_level++;
        UpdateLevelEvent(m_level);

        return m_level;
    }

    public virtual void set_level(int level)
    {
        m_level = level;
    }

    public virtual int get_level()
    {
        return m_level;
    }

    public virtual int get_achievements_count()
    {
        return m_achievements_count;
    }

    public virtual int update_achievements_count()
    {
        // The count tracks achievements within the last opened theme. When it passes 3,
        // open_next_theme is tried: on success the count restarts at 0, on failure it stays pinned
        // at 4, which can_open_theme treats as the signal to retry. For example, a count of 3
        // becomes 4, theme 5 opens, and the count returns to 0.
        m_achievements_count++;
        if(m_achievements_count > 3)
        {
            if(open_next_theme())
            {
                if(World.debug)
                    Debug.LogWarning("OPEN NEXT THEME !!!");
                m_achievements_count = 0;
            }
            else
            {
                m_achievements_count = 4;
            }
        }
        return m_achievements_count;
    }

    public virtual int get_extra_wild_count()
    {
        return m_wild_count;
    }

    virtual internal int update_extra_wild_count(int count)
    {
        // Adds count, which may be negative, and broadcasts the new total with its mark type; the
        // bonus and scatter versions below work the same way.
        m_wild_count += count;
        ExtraMarksCountChangedEvent(EExtraMarkType.wild, m_wild_count);
        return m_wild_count;
    }

    public virtual int get_extra_bonus_count()
    {
        return m_bonus_count;
    }

    virtual internal int update_extra_bonus_count(int count)
    {
        m_bonus_count += count;
        ExtraMarksCountChangedEvent(EExtraMarkType.bonus, m_bonus_count);
        return m_bonus_count;
    }

    public virtual int get_extra_scatter_count()
    {
        return m_scatter_count;
    }

    virtual internal int update_extra_scatter_count(int count)
    {
        m_scatter_count += count;
        ExtraMarksCountChangedEvent(EExtraMarkType.scatter, m_scatter_count);
        return m_scatter_count;
    }

    public virtual int get_free_spins_count()
    {
        return m_free_spins_count;
    }

    virtual internal void set_free_spins_count(int count)
    {
        // Assigns without raising onFreeSpinCountChanged.
        m_free_spins_count = count;
    }

    public virtual float get_last_bet()
    {
        return m_last_bet;
    }

    public virtual void set_last_bet(float bet)
    {
        m_last_bet = bet;
    }

    public virtual ETheme get_last_theme()
    {
        return m_last_theme;
    }

    public virtual void set_last_theme(ETheme theme)
    {
        m_last_theme = theme;
    }

    public virtual bool check_new_achievements()
    {
        bool newAchievement = false;

        // Counts only the experience gained since the stored achievement baseline.
        float expi = get_total_expirience() - get_achievements_experience_start();

        // ach_levels holds four thresholds per theme, so the index is (theme - 1) * 4 +
        // achievements so far; theme 3 with 2 achievements reads entry 10.
        int index = (((int)get_last_theme() - 1) * 4) + get_achievements_count();
        // Themes beyond ThemeManager.max_theme never report a new achievement.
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

    public virtual bool open_next_theme()
    {
        // Themes advance one at a time up to 16; from theme 16 the next value is 17, which is
        // rejected and returns false. On success the unlock flags are set and m_last_theme moves
        // forward, but no event is raised.
        int next_theme = (int)get_last_theme() + 1;

        if(next_theme < 17)
        {
            flag_can_open_theme = true;
            m_can_open_theme = true;
            m_last_theme = (ETheme)next_theme;
            return true;
        }
        return false;
    }

    public virtual bool can_open_theme()
    {
        // If no unlock is pending and the count was pinned at 4 by an earlier failed open, calling
        // update_achievements_count again raises it to 5 and retries open_next_theme, which either
        // opens a theme or pins the count back at 4.
        if(m_can_open_theme == false && get_achievements_count() == 4)
            update_achievements_count();
        return m_can_open_theme;
    }

    public virtual void reset_flag_open_theme()
    {
        m_can_open_theme = false;
    }

    public virtual int num_bets()
    {
        return m_num_bets;
    }

    public virtual int update_num_bets(int value)
    {
        // Adds value and returns the new total.
        m_num_bets += value;
        return m_num_bets;
    }

    public virtual int play_times()
    {
        return m_play_times;
    }

    public virtual int buy_times()
    {
        return m_buy_times;
    }

    public virtual int update_play_times()
    {
        // Increments before returning, so the first play returns 1.
        return m_play_times += 1;
    }

    virtual internal float get_bonus_coins()
    {
        // The bonus depends on how many achievements the current theme has, through
        // GameData.museum_bonus.
        return GameData.museum_bonus(get_achievements_count());
    }
    virtual internal void set_current_theme(ETheme theme)
    {
        m_curr_theme = theme;
    }
    virtual internal ETheme get_current_theme()
    {
        return m_curr_theme;
    }
    //internal int
    virtual internal int get_wheel_purchase_bonus()
    {
        return m_wheel_purchase_bonus;
    }
    virtual internal void set_wheel_purchase_bonus(int value)
    {
        m_wheel_purchase_bonus = value;
    }
    //internal DateTime
    virtual internal DateTime get_first_pay_timer()
    {
        return m_first_purchase_timer;
    }
    virtual internal void reset_first_pay_timer()
    {
        // Puts the timer 2160 minutes before now, so the stored moment is already in the past.
        m_first_purchase_timer = DateTime.Now.AddMinutes(-2160);
    }
    //internal float
    virtual internal float get_total_bets()
    {
        return m_total_bets;
    }
    virtual internal void update_total_bets(float value)
    {
        m_total_bets += value;
    }
    virtual internal float get_total_wins()
    {
        return m_total_wins;
    }
    virtual internal void update_total_wins(float value)
    {
        m_total_wins += value;
    }

    /// <summary>
    /// The persistence hooks do nothing here; get_store_state returns an empty form.
    /// </summary>
    public virtual void restore_state(UserState state)
    {
    }

    public virtual void store_state()
    {

    }

    public virtual WWWForm get_store_state()
    {
        return new WWWForm();
    }
}
