/*
 * Exercises the slot screen in two ways. One is through the host process: a command script runs,
 * and its printed state, labels and sprite tree are parsed. The other is in-process: a
 * UISlotController comes from Slots() and is advanced with EngineLoop. The first test checks that
 * one spin's charge, payout and experience agree with what the engine pays for the reels it
 * printed, and that re-entering the location shows the same reels. The in-process tests call
 * on_button_spin directly to check the spending order of free spins and coins, and when a bought
 * wild is consumed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class SlotTests : GameTest
{
    [Fact]
    public void OneSpinChargesPaysAndGivesExperienceAsItsReelsShowAndReEntryRestoresThem()
    {
        // The script closes the opening window, enters location_01, spins, and prints state,
        // labels and the reel tree. It then returns to the lobby, declines the prompt, re-enters
        // and prints the tree again. The fixed seed makes the spin repeatable.
        string output = HostRun.Run("wait 3;click button_close;wait 1;click location_01;wait 3;click button_ok;wait 1;click button_spin;wait 6;state;labels slots;"
            + "tree slots;click button_ok;wait 1;click button_lobby;wait 1;click button_no;wait 3;click location_01;wait 3;tree slots", "--prefs", HostRun.TempDir(), "--seed", "7");
        Assert.Contains("screen: slots", output);
        float bet = HostRun.Num(output, @"label_bet: (\S+)"), lines = HostRun.Num(output, @"label_lines: (\S+)"), win = HostRun.Num(output, @"label_win: (\S+)");
        Assert.True(win > 0);
        // The stake is bet × lines. For example, bet 10 on 20 lines with a win of 50 gives 5000 −
        // 200 + 50 = 4850.
        Assert.Equal(5000 - bet * lines + win, HostRun.Num(output, @"state: .* coins=(\S+)"));
        Assert.Equal(5000 - bet * lines + win, HostRun.Num(output, @"label_coins: (\S+)"));
        // Experience gained equals the stake, not the win.
        Assert.Equal(bet * lines, HostRun.Num(output, @"state: .* experience=(\S+)"));

        // The reels as the tree shows them (reel r, row j), paid again by the engine.
        string[] marks = Regex.Matches(output, @"UIBarabanSprite, sprite (\w+)").Select(m => m.Groups[1].Value).ToArray();
        // The two trees printed by the script give 2 × 5 reels × 4 rows = 40 sprite names.
        Assert.Equal(40, marks.Length);
        var model = new SlotModel();
        // The reel state is static. It gets a fresh empty dictionary before the result is built,
        // because Slots() sets it to null.
        UISlotController.stateBarabans = new Dictionary<int, List<MarkInfo>>();
        var result = new SpinResult(model, bet, (int)lines);
        for (int r = 0; r < 5; r++)
            result.AddToResult(r, Enumerable.Range(0, 4).Reverse().Select(j => model.marks_info.Values.First(m => m.spriteName == marks[r * 4 + j])).ToList());
        Assert.Equal(win, result.CalculateWonResult());
        // The 20 sprites printed before leaving must equal the 20 printed after re-entry.
        Assert.Equal(marks.Take(20), marks.Skip(20));
    }

    /// <summary>
    /// Each in-process test gets a new player, an empty window list and no stored reels, because
    /// all three are shared statics. Running 0.5 s lets the controller finish its setup before the
    /// reel count is checked.
    /// </summary>
    static UISlotController Slots()
    {
        World.player = new PlayerMobile();
        World.player.init((s, e) => { });
        WindowManager.clear_window_list();
        UISlotController.stateBarabans = null;
        var slots = new GameObject("slots").AddComponent<UISlotController>();
        EngineLoop.Run(0.5f);
        Assert.Equal(5, slots.barabans.Length);
        return slots;
    }

    [Fact]
    public void AFreeSpinIsUsedBeforeCoinsAndNothingIsChargedWhenCoinsAreShort()
    {
        var slots = Slots();
        var p = World.player;
        p.set_free_spins_count(1);
        float coins = p.get_monets();
        // With one free spin available, the spin starts without touching coins and records no bet.
        slots.on_button_spin();
        Assert.True(UISlotController.isPlaying);
        Assert.Equal(0, p.get_free_spins_count());
        Assert.Equal(coins, p.get_monets());
        Assert.Equal(0, p.num_bets());
        // Four seconds is enough for the reels to stop, which clears isPlaying.
        EngineLoop.Run(4f);
        Assert.False(UISlotController.isPlaying);

        p.set_free_spins_count(0);
        new GameObject("Anchor");
        // The shortfall path opens the add-funds window, so its prefab must be registered and an
        // Anchor must exist for it.
        Resources.Register(Prefabs.Window(EGameWindow.wnd_add_found), () => WindowPrefabs.Build(EGameWindow.wnd_add_found));
        float cost = p.get_last_bet() * p.get_last_bet_lines();
        // update_monets adds a delta, so this sets coins to exactly one below the stake. With 4800
        // coins and cost 200, the delta is −4601, which leaves 199.
        p.update_monets(cost - 1 - p.get_monets());
        slots.on_button_spin();
        Assert.False(UISlotController.isPlaying);
        Assert.Equal(cost - 1, p.get_monets());
        Assert.Equal(0, p.num_bets());
        Assert.True(WindowManager.contais_window(EGameWindow.wnd_add_found));

        // One more coin makes the balance equal the stake, so the spin runs, charges everything
        // and records one bet.
        p.update_monets(1);
        slots.on_button_spin();
        Assert.True(UISlotController.isPlaying);
        Assert.Equal(0, p.get_monets());
        Assert.Equal(1, p.num_bets());
    }

    // One bought wild fills the config's first wild cell, on reel 0: it is used up only when that cell lands,
    // never for a wild the plain strips show elsewhere.
    [Fact]
    public void ABoughtExtraMarkIsUsedUpOnlyWhenItsCellLands()
    {
        var slots = Slots();
        var p = World.player;
        Random.seed = 7;
        bool landed = false, elsewhere = false;
        // The loop spins until both outcomes have been seen, or stops after 300 spins.
        for (int i = 0; i < 300 && !(landed && elsewhere); i++)
        {
            // The wild and coins are topped up so every spin has a bought wild and can pay its
            // stake.
            if (p.get_extra_wild_count() == 0) p.update_extra_wild_count(1);
            if (p.get_monets() < 100) p.update_monets(1000);
            slots.on_button_spin();
            EngineLoop.Run(4f);
            var wilds = slots.GetSpritesByType(EExtraMarkType.wild);
            bool onFirst = wilds.Any(s => s.transform.parent == slots.barabans[0].transform);
            // When the count drops to zero, the bought wild was spent and a wild must sit on reel
            // 0. A spin that shows a wild elsewhere while the count stays at 1 shows the count
            // ignores plain wilds.
            if (p.get_extra_wild_count() == 0) { Assert.True(onFirst); landed = true; }
            else if (wilds.Count > 0 && !onFirst) elsewhere = true;
        }
        Assert.True(landed && elsewhere);
    }
}
