/*
 * Checks the bonus rounds in two ways. The match-3 rules run against a 7x7 desk built in-process
 * from chosen marks, and whole play-throughs run through HostRun as scripted command strings whose
 * printed labels, trees and state lines are parsed with regular expressions. Desk replaces
 * World.player and builds the atlas, desk and DeskController, while the scripted runs pass a fixed
 * seed so each run meets the same board or boxes. One test runs the host twice: the first run
 * reads the board, and the second plays a swap found on a local copy of it.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class BonusTests : GameTest
{
    // Past the first-pay offer and the gift of extra marks; a spin's found marks window is closed too.
    const string ToSlots = "wait 3;click button_close;wait 1;click location_01;wait 3;click button_close;wait 1;state;";
    const string Spin = "click button_spin;wait 6;click button_close;wait 1;";
    /// <summary>
    /// Plain indexes this array with (x + 2y) % 4, so side-by-side marks are one step apart and
    /// stacked marks two apart. For example, (0,0) is mark_02, (1,0) is mark_03 and (0,1) is
    /// mark_04.
    /// </summary>
    static readonly string[] Cycle = { "mark_02", "mark_03", "mark_04", "mark_05" };

    // One value from every `state` line, in order.
    static float[] States(string output, string key) =>
        Regex.Matches(output, @"state: .* " + key + @"=(\S+)").Select(m => float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();

    // A 7x7 desk of the given marks at bet 2 on 15 lines, so CalcScore's bet factor is 1.
    static UIDesk Desk(Func<int, int, string> mark, out DeskController rules)
    {
        // Each call installs a fresh player, so bet settings don't carry over from an earlier
        // test.
        World.player = new PlayerMobile();
        World.player.init((s, e) => { });
        World.player.set_last_bet(2);
        World.player.set_last_bet_lines(15);
        // Every mark from mark_01 to mark_12 comes in a plain form and a _1 form, for example
        // mark_12 and mark_12_1. Any mark a test passes therefore resolves through GetSprite.
        var atlas = new GameObject("atlas").AddComponent<UIAtlas>();
        atlas.coordinates = UIAtlas.Coordinates.TexCoords;
        for (int i = 1; i <= 12; i++)
            foreach (string suffix in new[] { "", "_1" })
                atlas.spriteList.Add(new UIAtlas.Sprite { name = "mark_" + i.ToString("00") + suffix });
        var go = new GameObject("desk");
        // Activation waits until boxCollider is assigned, so whatever the desk does on becoming
        // active already finds its collider.
        go.SetActive(false);
        var desk = go.AddComponent<UIDesk>();
        desk.boxCollider = go.AddComponent<BoxCollider>();
        go.SetActive(true);
        desk.atlas = atlas;
        rules = new DeskController(desk);
        for (int x = 0; x < 7; x++)
            for (int y = 0; y < 7; y++)
                desk.Add(new Element(atlas.GetSprite(mark(x, y)), desk.GetCellPosition(x, y), desk.cellSize, atlas, desk), x, y);
        return desk;
    }

    // No two neighbours alike along either axis, so no run and no swap of two of these makes three.
    static string Plain(int x, int y) => Cycle[(x + 2 * y) % 4];

    [Fact]
    public void CanChangeAcceptsOnlyASwapThatMakesThreeCountingAPlainWildAsItsRunFormAndLeavesTheDeskAsItWas()
    {
        // Cell (0,0) holds plain mark_01, while (1,0) and (2,1) hold its _1 form. Swapping (2,0)
        // with (2,1) makes row 0 read mark_01, mark_01_1, mark_01_1, which is a three only if the
        // plain mark counts as its run form.
        var desk = Desk((x, y) => x == 0 && y == 0 ? "mark_01" : (x == 1 && y == 0) || (x == 2 && y == 1) ? "mark_01_1" : Plain(x, y), out var rules);
        Element a = desk.matrix[2, 0], b = desk.matrix[2, 1];
        Assert.True(rules.CanChange(a, b));
        // CanChange tries the swap and must undo it, so the same Element is back at (2,0) with its
        // own coordinates.
        Assert.Same(a, desk.matrix[2, 0]);
        Assert.Equal((2, 0), (a.x, a.y));
        // Both cells are Plain cells, so no swap of them makes three.
        Assert.False(rules.CanChange(desk.matrix[3, 3], desk.matrix[4, 3]));
        // These cells are two apart and both hold mark_04, from Cycle[(2 + 0) % 4] and Cycle[(2 +
        // 4) % 4]. Swapping them would change nothing.
        Assert.False(rules.CanChange(desk.matrix[2, 0], desk.matrix[2, 2]));
    }

    [Fact]
    public void AnLOfFiveScoresAsOneGroupAtItsCornerThenTheColumnsDropAndNewMarksFillTheGaps()
    {
        // Row 0 over x 0..2 and column 0 over y 0..2 share (0,0), giving five cells.
        bool inL(int x, int y) => (y == 0 && x < 3) || (x == 0 && y < 3);
        var desk = Desk((x, y) => x == 2 && y == 0 ? "mark_12" : inL(x, y) ? "mark_12_1" : Plain(x, y), out var rules);
        int scatters = 0, finished = 0;
        Vector3 labelAt = Vector3.one;
        desk.onIncrementS += () => scatters++;
        desk.onAddScore += (at, score) => labelAt = at;
        // Column 0 loses three tiles, so the tile at (0,3) should land at (0,0). Column 1 loses
        // only (1,0), so (1,1) should land at (1,0).
        Element above = desk.matrix[0, 3], kept = desk.matrix[1, 1];

        // The continuation deletes the won tiles and refills the desk, and finished counts the
        // refill's own callback.
        Assert.True(rules.CheckWon(() => { rules.DelWonElements(); rules.GenerateNewItems(() => finished++); }));
        // One group of 5: round(3^1.5) * 3 = 15 at level 1 (two runs of 3 would give 3 + 6).
        Assert.Equal(15, desk.score);
        Assert.Equal(2, desk.level);
        Assert.Equal(desk.GetCellPosition(0, 0), labelAt);

        // Tiles finishing a tween delete and add tiles while the desk walks its list (Unity's List.ForEach allowed that).
        var errors = new System.Collections.Generic.List<string>();
        Action<string> log = line => { if (line.StartsWith("error")) errors.Add(line); };
        EngineLoop.Output += log;
        // One second of frames lets the drop tweens finish. Any logged line starting with "error"
        // fails the test.
        try { EngineLoop.Run(1f); } finally { EngineLoop.Output -= log; }
        Assert.Empty(errors);
        Assert.Equal(1, scatters);
        Assert.Equal(1, finished);
        Assert.Same(above, desk.matrix[0, 0]);
        Assert.Same(kept, desk.matrix[1, 0]);
        // After the refill, every element's x and y must match its matrix slot.
        for (int x = 0; x < 7; x++)
            for (int y = 0; y < 7; y++)
                Assert.Equal((x, y), (desk.matrix[x, y].x, desk.matrix[x, y].y));
        Assert.Equal(desk.GetCellPosition(0, 0), above.position);
    }

    [Fact]
    public void ThreeBonusMarksOfferMatch3WhereALineScoresAndTheRoundPaysOnceThenGoesBackToSlots()
    {
        // Reaches the slots, spins, records a state line, then picks the match-3 game from the
        // bonus offer.
        string enter = ToSlots + Spin + "state;click button_bonus_game;wait 3;";
        string board = HostRun.Run(enter + "tree desk", "--prefs", HostRun.TempDir(), "--seed", "23");
        Assert.Contains("window: wnd_bonus_game\n", board);
        Assert.Contains("screen: match3", board);
        // The board is read from the tree dump, with rows separated by " / ". The first printed
        // row maps to y = 6, hence rows[6 - y] below.
        string[] rows = Regex.Match(board, @"tree desk \[desk ([^,]+),").Groups[1].Value.Split(" / ");
        var desk = Desk((x, y) => "mark_" + rows[6 - y].Split(' ')[x], out var rules);
        // Scans columns, then rows, for the first cell whose (x, y + 1) or (x + 1, y) neighbour
        // CanChange accepts. First throws if the board has no such swap.
        var swap = (from x in Enumerable.Range(0, 7) from y in Enumerable.Range(0, 6)
                    from n in new[] { (x, y + 1), (x + 1, y) }
                    where n.Item1 < 7 && rules.CanChange(desk.matrix[x, y], desk.matrix[n.Item1, n.Item2])
                    select (x, y, n.Item1, n.Item2)).First();
        EngineLoop.Reset();

        // Cell index i maps to desk coordinate 112i - 336, so cells 0, 3 and 6 are touched at
        // -336, 0 and 336.
        string touches = $"touch desk {112 * swap.Item1 - 336} {112 * swap.Item2 - 336};touch desk {112 * swap.Item3 - 336} {112 * swap.Item4 - 336};";
        // The second run repeats seed 23 and the same opening steps, so it faces the board read
        // above.
        string output = HostRun.Run(enter + touches + "wait 3;labels match3;wait 61;state;labels window;click button_close;wait 3;state",
            "--prefs", HostRun.TempDir(), "--seed", "23");
        Assert.True(HostRun.Num(output, @"labelScore: (\S+)") > 0);
        Assert.Contains("window: wnd_match3_won", output);
        Assert.Matches(@"screen: slots\n(.*\n)*state: .* screen=slots windows=none", output);
        // The states: in the slots, after the spin, at the won window, back in the slots.
        var coins = States(output, "coins");
        var scatter = States(output, "extra_scatter");
        var wild = States(output, "extra_wild");
        // The won window's label1, label2 and label3 must equal the coins, extra scatters and
        // extra wilds gained between the spin and the won window.
        Assert.Equal(HostRun.Num(output, @"label1: (\S+)"), coins[2] - coins[1]);
        Assert.Equal(HostRun.Num(output, @"label2: (\S+)"), scatter[2] - scatter[1]);
        Assert.Equal(HostRun.Num(output, @"label3: (\S+)"), wild[2] - wild[1]);
        Assert.True(coins[2] + scatter[2] + wild[2] > coins[1] + scatter[1] + wild[1]);
        // Closing the window adds nothing more, so the round pays once.
        Assert.Equal((coins[2], scatter[2], wild[2]), (coins[3], scatter[3], wild[3]));
    }

    [Fact]
    public void ThreeBonusMarksOfferTheBoxesWhereOnePickPaysItsPrizeOnceRevealsTheRestAndTheWindowGoes()
    {
        // The click on box_1 follows the pick of box_3 and must be refused.
        string output = HostRun.Run(ToSlots + Spin + "state;click box_3;click box_1;wait 1;labels window;tree box_3;state;wait 4;state",
            "--prefs", HostRun.TempDir(), "--seed", "4");
        Assert.Contains("window: wnd_bonus_game_box", output);
        Assert.Contains("click: box_1's collider is disabled", output);
        // Once one box is picked, all six boxes show a "+ N" prize label.
        Assert.Equal(6, Regex.Matches(output, @"label window/box_\d/wonObject/label: \+ \d+").Count);
        Assert.Matches(@"wait 4\n(.*\n)*window closed: wnd_bonus_game_box", output);
        float prize = HostRun.Num(output, @"box_3/wonObject/label: \+ (\S+)");
        // Finds which reward box_3 paid from the icon sprite named in the output. Single throws
        // unless exactly one of these icons appears.
        string won = new[] { ("ico_coins_01", "coins"), ("ico_wild_on", "extra_wild"), ("ico_scatt_on", "extra_scatter"), ("ico_crystal", "crystals") }
            .Single(k => output.Contains("sprite [sprite " + k.Item1)).Item2;
        foreach (string key in new[] { "coins", "extra_wild", "extra_scatter", "crystals" })
        {
            var values = States(output, key);
            // The values are taken after the spin, after the pick and after the wait. Only the won
            // kind grows, by exactly the prize, and nothing changes once the window has gone.
            Assert.Equal(key == won ? prize : 0, values[2] - values[1]);
            Assert.Equal(values[2], values[3]);
        }
    }

    [Fact]
    public void ABoxWindowClosedWhileItsTexturesLoadUnloadsTheOneThatCameAndLeavesTheLateOneCached()
    {
        World.player = new PlayerMobile();
        World.player.init((s, e) => { });
        BonusPrefabs.Register();
        var errors = new System.Collections.Generic.List<string>();
        Action<string> log = line => { if (line.StartsWith("error")) errors.Add(line); };
        EngineLoop.Output += log;
        try
        {
            // Each download takes a frame: the closed-box art comes in the first, the opened one in the second.
            UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(Resources.Load(Prefabs.Window(EGameWindow.wnd_bonus_game_box))));
            EngineLoop.Run(0.5f);
        }
        finally { EngineLoop.Output -= log; }
        Assert.Empty(errors);
        // game_box_1 arrived while the window lived and was unloaded with it. game_box_2 arrived
        // later and stays cached.
        Assert.Null(ResourcesDownloader.GetFromCache("game_box_1"));
        Assert.IsType<Texture2D>(ResourcesDownloader.GetFromCache("game_box_2"));
        // Removes the cached texture so that later tests start without it.
        ResourcesDownloader.Unload("game_box_2", EResourceType.texture);
    }
}
