using System;
using System.Collections.Generic;

/// <summary>
/// The older engine's interface (one spin at a time, mark ids 1..12, no reels on screen), played on
/// SlotModel and the shipped slot config.
/// </summary>
public class SlotMachineModel {
    const int free_spins_per_scatter = 5;

    SlotModel model = new SlotModel();
    int items;
    float spin_bet;
    float win;
    Dictionary<EExtraMarkType, int> extra = new Dictionary<EExtraMarkType, int>();
    Dictionary<int, List<int>> slots = new Dictionary<int, List<int>>();

    public SlotMachineModel(int reels, int items) {
        if (reels != model.barabans_info.Count) {
            throw new ArgumentException("the slot config has " + model.barabans_info.Count + " reels, not " + reels);
        }
        this.items = items;
    }

    /// <summary>
    /// Spins every reel with bet per line on lines lines. Each reel's list is items marks of its
    /// strip ending with the spin's marks_on_screen + 1 (the visible ones last).
    /// </summary>
    public void generate_all_slots(float bet, int lines, bool flag) {
        // spinCalc records the reels in UISlotController.stateBarabans; the slot screen's own state is
        // put back afterwards.
        Dictionary<int, List<MarkInfo>> screenState = UISlotController.stateBarabans;
        UISlotController.stateBarabans = new Dictionary<int, List<MarkInfo>>();
        SpinResult result = model.spinCalc(bet, lines, 0, 0);
        Dictionary<int, List<MarkInfo>> spun = UISlotController.stateBarabans;
        UISlotController.stateBarabans = screenState;

        spin_bet = bet;
        win = result.CalculateWonResult();
        extra = result.CheckExtraMark();
        slots.Clear();
        foreach (KeyValuePair<int, List<MarkInfo>> kvp in spun) {
            List<MarkInfo> marks = model.GenerateSpriteList(kvp.Key, Math.Max(items - kvp.Value.Count, 0));
            marks.AddRange(kvp.Value);
            slots[kvp.Key] = marks.GetRange(marks.Count - items, items).ConvertAll(m => m.id);
        }
    }

    /// <summary>
    /// The last spin's line wins for a line bet of bet (wins scale with the bet). Free spins pay as
    /// paid ones.
    /// </summary>
    public float get_score(float bet, bool free_spin) {
        return spin_bet == 0 ? 0 : win * (bet / spin_bet);
    }

    /// <summary>
    /// Free spins won by the last spin: 5 per scatter on screen beyond two.
    /// </summary>
    public int chek_free_spins() {
        return Math.Max(Count(EExtraMarkType.scatter) - 2, 0) * free_spins_per_scatter;
    }

    public bool is_bonus_game() {
        return Count(EExtraMarkType.bonus) >= 3;
    }

    /// <summary>
    /// Before the first spin a reel shows items marks of its strip from a random start.
    /// </summary>
    public List<int> get_slot(int reel) {
        if (!slots.ContainsKey(reel)) {
            slots[reel] = model.GenerateSpriteList(reel, items).ConvertAll(m => m.id);
        }
        return slots[reel];
    }

    public int get_max_items_in_slot() {
        return items;
    }

    int Count(EExtraMarkType type) {
        return extra.ContainsKey(type) ? extra[type] : 0;
    }
}
