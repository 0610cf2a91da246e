/*
 * Drives the coin game end to end through HostRun, then in-process through small helpers. Game
 * builds the main scene and starts the coin game from a panel loaded from prefabs. Drop forces
 * every slot's prize so each coin's result is known, and Click and Open find objects and windows
 * among those the engine holds. The in-process tests check how round two, round three, the risk
 * window and the retry change the shown win and the player's coins.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class CoinGameTests : GameTest
{
    [Fact]
    public void BonusMarksFromSpinsFillThePanelWhichOpensTheCoinGameThatPaysOnce()
    {
        // Seven spins, each reading the panel count and then pressing button_ok.
        string spins = string.Concat(Enumerable.Repeat("click button_spin;wait 5;labels label_count;click button_ok;wait 1;", 7));
        string output = HostRun.Run("wait 3;click button_close;wait 1;click location_01;wait 3;click button_ok;wait 1;" + spins
            + "state;click button_ok;wait 1;click coin_1;wait 5;labels game;click coin_3;wait 5;labels game;click button_no;wait 1;"
            + "click button_ok;wait 3;state;labels label_count", "--prefs", HostRun.TempDir(), "--seed", "13");
        Assert.Contains("window: wnd_add_game_mark", output);
        Assert.Contains("label label_count: 1/10", output);
        Assert.Contains("label label_count: 8/10", output);
        // Removing carriage returns lets the three lines match in order whatever the line endings.
        Assert.Contains("screen: coins_game\nwindow closed: wnd_add_game_mark\nwindow: wnd_anim_popup", output.Replace("\r", ""));
        Assert.Contains("label game/label_progress: 2", output);
        Assert.Contains("window: wnd_coingame_risk", output);
        string[] states = Regex.Matches(output, @"state: .*").Select(m => m.Value).ToArray();
        // The win is the label_win value printed right after label_progress reads 3.
        float win = HostRun.Num(output, @"label_progress: 3\s+label game/label_coins: \S+\s+label game/label_win: (\S+)");
        Assert.True(win > 0);
        Assert.Contains("screen=coins_game", states[0]);
        Assert.Contains("screen=slots", states[1]);
        // The coins rise by exactly that win between the coin game and the slots.
        Assert.Equal(HostRun.Num(states[0], @"coins=(\S+)") + win, HostRun.Num(states[1], @"coins=(\S+)"));
        Assert.Equal("0/10", Regex.Matches(output, @"label_count: (\S+)").Last().Groups[1].Value);
    }

    // The main scene with its first-pay offer closed, then the coin game for a panel worth 500 coins, started.
    static MiniGameDropCoinHandler Game()
    {
        WindowManager.clear_window_list();
        Prefabs.RegisterAll();
        Assert.Null(MainScene.Build(new KeyValuePair<string, string>[0]));
        EngineLoop.Run(1.5f);
        Click("button_close");
        // A panel worth 500 coins at a full count of 10. Loading the coins_game screen with it
        // resets curr_count to 0.
        var panel = ((GameObject)Object.Instantiate(Resources.Load("prefabs/game_panel"))).GetComponent<UIGamePanelHandler>();
        panel.curr_count = 10;
        panel.collectSum = 500;
        ScreenManager.load_screen(EScreen.coins_game, (object)panel);
        Assert.Equal(0, panel.curr_count);
        EngineLoop.Run(1f);
        Click("button_ok");
        return MiniGameDropCoinHandler.instance;
    }

    // Every slot pays `count`, so wherever the coin lands it takes that prize.
    static string Drop(MiniGameDropCoinHandler game, int count)
    {
        // Because every prize is set to count, it doesn't matter which slot the coin lands in.
        foreach (SlotPrize prize in game.prizes) prize.count = count;
        Click("coin_1");
        EngineLoop.Run(4.5f);
        return game.labelWin.text;
    }

    static void Click(string name)
    {
        // Takes the last active match in AllObjects' order. A refused click fails the test with
        // UICamera's reason.
        var go = EngineLoop.AllObjects().Last(g => g.name == name && g.activeInHierarchy);
        Assert.True(UICamera.Click(go, out string why), why);
        EngineLoop.Run(1f);
    }

    /// <summary>
    /// Window names are returned without the "(Clone)" suffix.
    /// </summary>
    static string[] Open() => GameObject.FindGameObjectsWithTag("Window").Select(g => g.name.Replace("(Clone)", "")).ToArray();

    [Fact]
    public void AZeroKeepsTheWinInRoundTwoAndLosesItInRoundThreeWhichCanBePlayedAgain()
    {
        var game = Game();
        // Round one pays 20. A zero in round two keeps the 20 and brings up the risk window.
        Assert.Equal("20", Drop(game, 20));
        Assert.Equal("20", Drop(game, 0));
        Assert.Equal(new[] { "wnd_coingame_risk" }, Open());
        Click("button_yes");
        // After Yes, a zero in round three drops the win to 0, and the coins stay at 5000.
        Assert.Equal("0", Drop(game, 0));
        Assert.Equal(new[] { "wnd_skull_anim_loose" }, Open());
        Click("button_ok");
        Assert.Equal(new[] { "wnd_coingame_loose" }, Open());
        Assert.Equal(5000, World.player.get_monets());

        // Again replays round three with the 20 restored. A prize of 3 then gives 20 × 3 = 60, and
        // 5000 + 60 = 5060 is paid once.
        Click("button_again");
        EngineLoop.Run(1f);
        Assert.Equal("20", game.labelWin.text);
        Assert.Equal("60", Drop(game, 3));
        Assert.Equal(5060, World.player.get_monets());
        Click("button_ok");
        EngineLoop.Run(1f);
        Assert.Equal(EScreen.slots, ScreenManager.get_current_screen().GetScreenType());
        Assert.Equal(5060, World.player.get_monets());
    }

    [Fact]
    public void DecliningTheRiskPaysTheRoundTwoWin()
    {
        var game = Game();
        Drop(game, 10);
        // Round one pays 10, and a round-two prize of 5 gives 50. No pays it: 5000 + 50 = 5050.
        Assert.Equal("50", Drop(game, 5));
        Click("button_no");
        Assert.Equal(5050, World.player.get_monets());
        Assert.Equal(new[] { "wnd_anim_popup" }, Open());
    }
}
