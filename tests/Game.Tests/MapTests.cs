using UnityEngine;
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
