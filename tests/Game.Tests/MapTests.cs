using System.Linq;
using Xunit;

public class MapTests : GameTest
{
    static PlayerMobile NewPlayer()
    {
        var p = new PlayerMobile();
        p.init((s, e) => { });
        World.player = p;
        return p;
    }

    static string Repeat(string commands, int times) => string.Concat(Enumerable.Repeat(commands, times));

    // Plays the first location at the top bet on auto spin, closing each window as it comes (seed 7: the fourth
    // achievement's window is the eighth), then follows the flight, the lobby, the map and the museum.
    [Fact]
    public void TheFourthAchievementFliesToTheNextLocationWhichTheLobbyMapAndMuseumThenShow()
    {
        string output = HostRun.Run("wait 3;click button_close;wait 1;click location_01;wait 3;" + Repeat("click button_bet_plus;", 9)
            + "click button_auto;" + Repeat("wait 20;click button_ok;", 8) + "wait 1;state;tree map/airplane;wait 5;state;click button_ok;wait 1;"
            + "click button_lobby;wait 3;tree location_02;click button_map;wait 3;tree point_02;click point_03;click point_01;wait 3;state;"
            + "click button_lobby;wait 3;click button_museum;wait 3;labels museum;click item_01;wait 2;tree expositions_panel",
            "--prefs", HostRun.TempDir(), "--seed", "7");
        int map = output.IndexOf("screen: map_screen");
        Assert.True(map > 0 && output.IndexOf("window: wnd_new_achievement") < map);
        Assert.Contains("state: player=PlayerMobile coins=4360", output);
        Assert.Contains("achievements=0 theme=green last_theme=usa free_spins=0 extra_wild=0 extra_bonus=0 extra_scatter=0 boost=0 screen=map_screen", output);
        Assert.Contains("tree airplane [AirPlaneController, sprite map_airplane]", output);
        Assert.Contains("sound: airplane", output);
        Assert.Contains("theme=usa last_theme=usa free_spins=0 extra_wild=0 extra_bonus=0 extra_scatter=0 boost=0 screen=slots windows=wnd_new_location", output);
        Assert.True(output.IndexOf("screen: slots", map) < output.IndexOf("window: wnd_new_location", map));
        Assert.Contains("sprite_location [sprite location_02]", output);
        Assert.Contains("tree point_02 [SlotMapPoint, collider]\ntree   status_sprite [sprite map_point_green]", output.Replace("\r", ""));
        Assert.Contains("click: point_03 has no collider", output);
        Assert.Contains("theme=green last_theme=usa free_spins=0 extra_wild=0 extra_bonus=0 extra_scatter=0 boost=0 screen=slots", output);
        Assert.Contains("label museum/label_current_bonus: Museum bonus: 0 coins", output);
        Assert.Contains("label museum/expositions_panel/exposition_1/expositionName: USA", output);
        for (int i = 1; i <= 4; i++)
            Assert.Contains("artefact_" + i + " [texture green_museum_art_0" + i + ", SlotTextureLoader]", output);
        Assert.DoesNotContain("usa_museum_art", output);
    }

    [Fact]
    public void TheFourthAchievementOpensTheNextThemeAndTheLastThemeParksAtFour()
    {
        var p = NewPlayer();
        Assert.Equal(new[] { 1, 2, 3 }, new[] { p.update_achievements_count(), p.update_achievements_count(), p.update_achievements_count() });
        Assert.Equal(ETheme.green, p.get_last_theme());
        Assert.False(p.can_open_theme());
        Assert.Equal(0, p.update_achievements_count());
        Assert.Equal(ETheme.usa, p.get_last_theme());
        Assert.True(p.can_open_theme());
        p.reset_flag_open_theme();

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
        p.open_next_theme();
        p.update_achievements_count();
        // Theme 2 with one achievement reads entry 5, counted from the experience at the start.
        float start = p.get_achievements_experience_start();
        p.set_experience(start + GameData.ach_levels[5] - 1);
        Assert.False(p.check_new_achievements());
        p.set_experience(start + GameData.ach_levels[5]);
        Assert.True(p.check_new_achievements());
    }
}
