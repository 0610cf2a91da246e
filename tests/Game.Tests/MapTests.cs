/*
 * Checks themes and achievements. An end-to-end host run starts from a saved profile one spin
 * short of a fourth achievement and follows it to the map flight, the new location, the lobby and
 * the museum. Unit tests cover how PlayerMobile counts achievements and advances its last theme,
 * and which GameData.ach_levels entry decides a new achievement. A last test covers the vertices
 * UILineRenderer fills for a route line.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MapTests : GameTest
{
    /// <summary>
    /// Installs the fresh player as World.player as well as returning it.
    /// </summary>
    static PlayerMobile NewPlayer()
    {
        var p = new PlayerMobile();
        p.init((s, e) => { });
        World.player = p;
        return p;
    }

    // Made by playing location 1 at the top bet from a new profile over several host runs (seed 7; a run that reached
    // the coin game was quit), closing the windows as they came, up to three achievements and 100 experience short of
    // the fourth; the clock keys (bonus, wheel, first-pay timers) are left out so that the game sets them afresh.
    const string ThreeAchievements = """
        {"EXPERIENCE":["float","500"],"MONETS":["float","5250"],"LEVEL":["int","10"],"NUM_BETS":["int","33"],"ACHIEVEMENTS_COUNT":["int","3"],"EXTRA_WILD_COUNT":["int","71"],"EXTRA_SCATTER_COUNT":["int","0"],"EXTRA_BONUS_COUNT":["int","80"],"FREE_SPINS_COUNT":["int","0"],"LAST_BET":["float","10"],"PLAY_TIMES":["int","9"],"LAST_OPENED_THEME":["int","1"],"CURRENT_THEME":["int","1"],"CRYSTALS":["int","10"],"ACHIEVEMENTS_EXPERIENCE_START":["float","100"],"Language":["string","English"],"ENABLE_MUSIC":["int","1"],"ENABLE_SOUND":["int","1"],"TOTAL_BETS":["float","5001"],"TOTAL_WINS":["float","5251"]}
        """;

    [Fact]
    public void TheFourthAchievementFliesToTheNextLocationWhichTheLobbyMapAndMuseumThenShow()
    {
        string prefs = HostRun.TempDir();
        Directory.CreateDirectory(prefs);
        // The host reads PlayerPrefs.json from the folder given by --prefs; seed 7 makes the
        // single spin repeat the result the saved profile was built for.
        File.WriteAllText(Path.Combine(prefs, "PlayerPrefs.json"), ThreeAchievements);
        string output = HostRun.Run("wait 3;click button_close;wait 1;click location_01;wait 3;click button_spin;wait 4;click button_close;wait 1;"
            + "click button_close;wait 1;state;tree map/airplane;wait 5;state;click button_ok;wait 1;click button_lobby;click button_no;wait 3;tree location_02;"
            + "click button_map;wait 3;tree point_02;click point_03;click point_01;wait 3;state;"
            + "click button_lobby;wait 3;click button_museum;wait 3;labels museum;click item_01;wait 2;tree expositions_panel",
            "--prefs", prefs, "--seed", "7");
        // Carriage returns are dropped so the "\n" joined expectation below matches on any
        // platform's line endings.
        output = output.Replace("\r", "");
        int map = output.IndexOf("screen: map_screen");
        // map > 0 requires that the map screen was reached; the achievement window must be logged
        // before it.
        Assert.True(map > 0 && output.IndexOf("window: wnd_new_achievement") < map);
        // While the airplane flies, the achievement count is already back to 0 and last_theme is
        // usa, but the current theme is still green.
        Assert.Matches("achievements=0 theme=green last_theme=usa .* screen=map_screen", output);
        Assert.Contains("sound: airplane", output);
        Assert.Contains("tree airplane [AirPlaneController, sprite map_airplane]", output);
        // After the flight the theme is usa and the new-location window sits over the slots
        // screen, which loaded first.
        Assert.Matches("theme=usa last_theme=usa .* screen=slots windows=wnd_new_location", output);
        Assert.True(output.IndexOf("screen: slots", map) < output.IndexOf("window: wnd_new_location", map));
        Assert.Contains("sprite_location [sprite location_02]", output);
        // The reached point keeps a collider and a green status sprite; point_03, not yet open,
        // has no collider, so its click is refused.
        Assert.Contains("tree point_02 [SlotMapPoint, collider]\ntree   status_sprite [sprite map_point_green]", output);
        Assert.Contains("click: point_03 has no collider", output);
        // Choosing point_01 goes back to green while last_theme stays usa.
        Assert.Matches("theme=green last_theme=usa .* screen=slots windows=none", output);
        Assert.Contains("label museum/label_current_bonus: Museum bonus: 0 coins", output);
        Assert.Contains("label museum/expositions_panel/exposition_1/expositionName: USA", output);
        // In green the museum shows green art 1 to 4 and no usa art.
        for (int i = 1; i <= 4; i++)
            Assert.Contains("artefact_" + i + " [texture green_museum_art_0" + i + ", SlotTextureLoader]", output);
        Assert.DoesNotContain("usa_museum_art", output);
    }

    [Fact]
    public void TheFourthAchievementOpensTheNextThemeAndTheLastThemeParksAtFour()
    {
        var p = NewPlayer();
        // Each call returns the count after incrementing; the first three keep green as the last
        // theme.
        Assert.Equal(new[] { 1, 2, 3 }, new[] { p.update_achievements_count(), p.update_achievements_count(), p.update_achievements_count() });
        Assert.Equal(ETheme.green, p.get_last_theme());
        Assert.False(p.can_open_theme());
        // The fourth call wraps to 0, moves the last theme from green to usa and raises the
        // open-theme flag until it is reset.
        Assert.Equal(0, p.update_achievements_count());
        Assert.Equal(ETheme.usa, p.get_last_theme());
        Assert.True(p.can_open_theme());
        p.reset_flag_open_theme();

        // On newzeland the fourth call returns 4 instead of wrapping, later calls keep 4, and the
        // theme does not change.
        p.set_last_theme(ETheme.newzeland);
        for (int i = 0; i < 3; i++) p.update_achievements_count();
        Assert.Equal(4, p.update_achievements_count());
        Assert.Equal(4, p.update_achievements_count());
        Assert.Equal(ETheme.newzeland, p.get_last_theme());
        Assert.False(p.can_open_theme());
        // Theme 16 with the count parked at 4 reads the table's last entry: nothing more to earn.
        p.set_experience(1e9f);
        Assert.False(p.check_new_achievements());
    }

    [Fact]
    public void ANewAchievementIsCheckedAgainstTheEntryOfTheLastThemeAndItsCount()
    {
        var p = NewPlayer();
        // A new player's achievement start equals its total experience.
        Assert.Equal(p.get_total_expirience(), p.get_achievements_experience_start());
        p.open_next_theme();
        p.update_achievements_count();
        // Theme 2 with one achievement reads entry 5, counted from the experience at the start.
        float start = p.get_achievements_experience_start();
        // The threshold is inclusive: one point below start plus the entry gives no achievement,
        // the exact sum gives one.
        p.set_experience(start + GameData.ach_levels[5] - 1);
        Assert.False(p.check_new_achievements());
        p.set_experience(start + GameData.ach_levels[5]);
        Assert.True(p.check_new_achievements());
    }

    [Fact]
    public void TheRouteLineIsAsWideAsSetAcrossItsPointsAndAStraightJointStaysOnTheLine()
    {
        var atlas = new GameObject("atlas").AddComponent<UIAtlas>();
        // The atlas gets a material with a texture and a map_line sprite entry for the renderer to
        // draw from.
        atlas.spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored")) { mainTexture = new Texture2D(4, 4) };
        atlas.spriteList.Add(new UIAtlas.Sprite { name = "map_line" });
        var line = new GameObject("line").AddComponent<UILineRenderer>();
        line.atlas = atlas;
        line.points = new[] { new Vector3(0, 0), new Vector3(10, 0), new Vector3(20, 0) };
        var verts = new BetterList<Vector3>();
        line.OnFill(verts, new BetterList<Vector2>(), new BetterList<Color>());
        // Two segments give four vertices each, offset ±5 from y = 0 (width 10); both quads meet
        // at x = 10 with the same offsets, so the straight joint is not shifted off the line.
        var expected = new[] { (0, -5), (0, 5), (10, 5), (10, -5), (10, -5), (10, 5), (20, 5), (20, -5) };
        Assert.Equal(expected.Length, verts.size);
        for (int i = 0; i < verts.size; i++)
            Assert.True(verts[i] == new Vector3(expected[i].Item1, expected[i].Item2), i + ": " + verts[i]);
    }
}
