/*
 * Runs the slot screen's spin cycle. Once the model's atlases load, it builds or restores the
 * reels; each spin then clamps the bet, uses a free spin or charges the stake, offers the player's
 * extra marks and starts the reels. The last reel to stop settles the spin: it pays the win, adds
 * experience, uses up shown extra marks, raises OnGameMarkFound and queues windows.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Controller of the slot screen (the "slots" object): builds the reels, charges and spins them,
/// pays when they stop and hands out experience, levels, achievements, free spins and bonus games.
/// </summary>
[Obfuscation(Exclude = true, ApplyToMembers = true)]
public class UISlotController : MonoBehaviour {
    public static UISlotController instance;
    /// <summary>
    /// This is true from the moment a spin is charged until all reels report. Bet and line changes
    /// and new spins are ignored meanwhile.
    /// </summary>
    public static bool isPlaying;
    /// <summary>
    /// This holds marks per reel. OnAtlasesInited rebuilds the reels from it when it has one entry
    /// per configured reel; otherwise it generates new ones.
    /// </summary>
    public static Dictionary<int, List<MarkInfo>> stateBarabans;
    public static event Player.EventExtraMark OnGameMarkFound;

    static readonly EExtraMarkType[] extraTypes = { EExtraMarkType.wild, EExtraMarkType.bonus, EExtraMarkType.scatter };

    public UIBaraban[] barabans;
    public UILabel label_coins;
    public UILabel label_bet;
    public UILabel label_lines;
    public UILabel label_win;
    public UILabel label_free_spins;

    public float time_rotation = 2f;
    public float auto_spin_pause = 0.5f;
    public int max_bet_steps = 10;
    public int free_spins_per_scatter = 5;

    SlotModel model;
    /// <summary>
    /// These are the player's extra mark counts offered to the strips this spin. They are kept so
    /// ConsumeExtraMarks can tell the player's marks from other marks of the same type.
    /// </summary>
    Dictionary<EExtraMarkType, int> extraOnSpin = new Dictionary<EExtraMarkType, int>();
    int stopped;
    float lastWin;
    float nextAutoSpin;
    bool autoFreeSpins;

    void Awake() {
        instance = this;
    }

    void Start() {
        // The reels appear only in OnAtlasesInited; until then barabans is null and spins do
        // nothing.
        ClampBet();
        model = new SlotModel();
        model.InitAtlases(OnAtlasesInited);
    }

    void OnAtlasesInited() {
        // Unity's overloaded == reports a destroyed component as null, so a callback arriving
        // after the screen is gone is dropped.
        if (this == null) return;
        if (stateBarabans != null && stateBarabans.Count == model.barabans_info.Count) {
            model.RestoreBarabans(this);
        } else {
            model.GenerateBarabans(this);
        }
    }

    void OnDestroy() {
        if (instance == this) instance = null;
        // Statics outlive the screen, so a screen destroyed mid-spin must not leave the next one
        // blocked.
        isPlaying = false;
        UIAutoSpinButton.AutoMode = false;
    }

    void Update() {
        UpdateLabels();
        // Auto spins wait for the current spin, the reels, auto_spin_pause after the last stop,
        // and any open window.
        if (isPlaying || barabans == null || Time.time < nextAutoSpin || IsWindowShown()) return;
        if (autoFreeSpins && World.player.get_free_spins_count() == 0) autoFreeSpins = false;
        if (UIAutoSpinButton.AutoMode || autoFreeSpins) on_button_spin();
    }

    static bool IsWindowShown() {
        WindowData wnd = WindowManager.current_window;
        return wnd != null && wnd.windowBase != null;
    }

    void UpdateLabels() {
        Player p = World.player;
        SetLabel(label_coins, p.get_monets());
        SetLabel(label_bet, p.get_last_bet());
        SetLabel(label_lines, p.get_last_bet_lines());
        SetLabel(label_win, lastWin);
        SetLabel(label_free_spins, p.get_free_spins_count());
    }

    static void SetLabel(UILabel label, float value) {
        if (label != null) label.text = string.Format("{0:0.##}", value);
    }

    void ClampBet() {
        Player p = World.player;
        int level = p.get_level();
        float min = GameData.min_bet(level);
        // The bet stays within [min, min * max_bet_steps]. At level 25, min_bet is 1 + 24 / 10 = 3
        // with integer division, so the bet runs from 3 to 30; lines run from 1 to max_lines, here
        // 20.
        float bet = System.Math.Min(System.Math.Max(p.get_last_bet(), min), min * max_bet_steps);
        if (bet != p.get_last_bet()) p.set_last_bet(bet);
        int lines = System.Math.Min(System.Math.Max(p.get_last_bet_lines(), 1), GameData.max_lines(level));
        if (lines != p.get_last_bet_lines()) p.set_last_bet_lines(lines);
    }

    public void SetAutoSpinMode(bool on) {
        UIAutoSpinButton.AutoMode = on;
        if (!on) autoFreeSpins = false;
    }

    public void on_button_auto() {
        SetAutoSpinMode(!UIAutoSpinButton.AutoMode);
    }

    public void start_auto_free_spins() {
        autoFreeSpins = true;
    }

    public void on_button_bet_plus() {
        ChangeBet(1);
    }

    public void on_button_bet_minus() {
        ChangeBet(-1);
    }

    void ChangeBet(int dir) {
        if (isPlaying) return;
        World.player.set_last_bet(World.player.get_last_bet() + dir * GameData.min_bet(World.player.get_level()));
        ClampBet();
    }

    public void on_button_lines_plus() {
        ChangeLines(1);
    }

    public void on_button_lines_minus() {
        ChangeLines(-1);
    }

    void ChangeLines(int dir) {
        if (isPlaying) return;
        World.player.set_last_bet_lines(World.player.get_last_bet_lines() + dir);
        ClampBet();
    }

    /// <summary>
    /// A free spin left is used first; otherwise bet x lines is charged, and when the coins do not
    /// cover it the shop opens and nothing spins. The player's extra marks are offered to the reels.
    /// </summary>
    public void on_button_spin() {
        if (isPlaying || barabans == null) return;
        Player p = World.player;
        ClampBet();
        float bet = p.get_last_bet();
        int lines = p.get_last_bet_lines();
        int freeSpins = p.get_free_spins_count();
        if (freeSpins > 0) {
            // A free spin charges nothing and is not counted as a bet.
            p.set_free_spins_count(freeSpins - 1);
        } else {
            // For example, bet 3 on 20 lines costs 60. If the coins fall short, auto spin stops,
            // wnd_add_found opens and the method returns before isPlaying is set.
            float cost = bet * lines;
            if (p.get_monets() < cost) {
                SetAutoSpinMode(false);
                WindowManager.show_window(EGameWindow.wnd_add_found);
                return;
            }
            p.update_monets(-cost);
            p.update_total_bets(cost);
            p.update_num_bets(1);
        }
        extraOnSpin[EExtraMarkType.wild] = p.get_extra_wild_count();
        extraOnSpin[EExtraMarkType.bonus] = p.get_extra_bonus_count();
        extraOnSpin[EExtraMarkType.scatter] = p.get_extra_scatter_count();
        foreach (EExtraMarkType type in extraTypes) {
            // Types without replacement cells are offered as zero, which also keeps
            // ConsumeExtraMarks from looking them up in replace_info.
            if (!model.replace_info.ContainsKey(type)) extraOnSpin[type] = 0;
            model.checkExtra(type, extraOnSpin[type]);
        }
        isPlaying = true;
        stopped = 0;
        lastWin = 0;
        model.Spin(bet, lines, barabans, time_rotation);
    }

    public void OnBarabanStopped(UIBaraban baraban) {
        // UIBaraban.Stop ignores reels that are not spinning, so each reel reports once per spin
        // and the last report settles it.
        if (++stopped == barabans.Length) on_all_slots_stop();
    }

    /// <summary>
    /// Pays the spin, then queues its windows together so they show in priority order: the found
    /// marks first and the free spins last, whose button starts them only as the last window.
    /// </summary>
    void on_all_slots_stop() {
        if (!isPlaying) return;
        isPlaying = false;
        nextAutoSpin = Time.time + auto_spin_pause;
        Player p = World.player;
        SpinResult result = model.GetSpinResult();
        lastWin = result.CalculateWonResult();
        if (lastWin > 0) {
            p.update_monets(lastWin);
            p.update_total_wins(lastWin);
            SoundManager.PlayFX("cash");
        }
        // Experience equals the stake, bet x lines, even on a free spin that charged nothing.
        AddExperience(result.bet * result.lines_count);

        Dictionary<EExtraMarkType, int> found = result.CheckExtraMark();
        ConsumeExtraMarks(found);
        foreach (EExtraMarkType type in extraTypes) {
            if (Count(found, type) > 0 && OnGameMarkFound != null) OnGameMarkFound(type, found[type]);
        }
        if (p.check_new_achievements()) {
            p.update_achievements_count();
            WindowManager.add_window_to_show_list(EGameWindow.wnd_new_achievement);
        }
        if (Count(found, EExtraMarkType.bonus) >= 3) {
            WindowManager.add_window_to_show_list(World.GetRandomGame());
        }
        int scatters = Count(found, EExtraMarkType.scatter);
        if (scatters >= 3) {
            // Free spins are 5 per scatter beyond two, so 4 scatters give (4 - 2) * 5 = 10.
            int added = (scatters - 2) * free_spins_per_scatter;
            p.set_free_spins_count(p.get_free_spins_count() + added);
            WindowManager.add_window_to_show_list(EGameWindow.wnd_free_spins, new Dictionary<string, string> { { "label1", added.ToString() } });
        }
        // The queued windows appear only here, after all of the spin's results are in.
        WindowManager.show_windows_list();
    }

    static int Count(Dictionary<EExtraMarkType, int> found, EExtraMarkType type) {
        return found.ContainsKey(type) ? found[type] : 0;
    }

    /// <summary>
    /// The player's extra marks whose cells the spin left on screen are used up; a mark of the same
    /// type from the plain strip or a random drop is not the player's.
    /// </summary>
    void ConsumeExtraMarks(Dictionary<EExtraMarkType, int> found) {
        Player p = World.player;
        foreach (EExtraMarkType type in extraTypes) {
            if (extraOnSpin[type] == 0) continue;
            // found counts every mark of the type, while CountShown counts only the player's
            // cells. Holding 3 wilds with 2 of their cells shown and 4 wilds found uses 2.
            int used = System.Math.Min(Count(found, type), model.replace_info[type].CountShown(model.barabans_info, extraOnSpin[type]));
            if (used == 0) continue;
            if (type == EExtraMarkType.wild) p.update_extra_wild_count(-used);
            else if (type == EExtraMarkType.bonus) p.update_extra_bonus_count(-used);
            else p.update_extra_scatter_count(-used);
        }
    }

    /// <summary>
    /// Experience is kept within the level; when the total passes the next level's threshold the
    /// level rises and the remainder stays.
    /// </summary>
    void AddExperience(float value) {
        Player p = World.player;
        int level = p.get_level();
        float exp = p.update_experience(value);
        int newLevel;
        float rest;
        // The result of update_experience is taken as experience within the level, so the total
        // adds the threshold below it. At level 2 with 250, the total is 250 + 100 = 350, which
        // passes 300 and gives level 3 with 50 left.
        GameData.get_level_for_experience(exp + GameData.experience_on_level(level - 1), out newLevel, out rest);
        if (newLevel <= level) return;
        // update_level runs once per level gained, then the remainder becomes the within-level
        // experience. The bet is re-clamped because min bet and max lines depend on the level.
        for (; level < newLevel; level++) p.update_level();
        p.set_experience(rest);
        ClampBet();
    }

    public List<UIBarabanSprite> GetSpritesByType(EExtraMarkType markType) {
        SpinResult result = model == null ? null : model.GetSpinResult();
        // This returns an empty list before the model or a spin result exists.
        return result == null ? new List<UIBarabanSprite>() : result.GetMarksByType(markType, this);
    }
}
