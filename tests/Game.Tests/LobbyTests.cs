/*
 * Runs the host twice on one prefs folder. The first run checks a new profile's lobby, the grey
 * and locked second location, the scrolled location panel, and entering the first location's
 * slots. The second run checks that the starting balance and extras were saved.
 */
using Xunit;

public class LobbyTests
{
    [Fact]
    public void ANewProfileStartsInTheLobbyWithOnlyTheFirstLocationOpenAndKeepsIt()
    {
        string prefs = HostRun.TempDir();
        string output = HostRun.Run("wait 3;state;tree location_02;click button_close;wait 1;click button_right;wait 2;tree drag_panel;click location_02;wait 2;state;click location_01;wait 3", "--prefs", prefs);
        Assert.Contains("screen: lobby", output);
        Assert.Contains("coins=5000 crystals=10 level=1", output);
        Assert.Contains("theme=green", output);
        Assert.Contains("sprite_location [sprite location_02 gray]", output);
        Assert.Contains("sprite_lock [sprite lobby_lock]", output);
        Assert.Contains("drag_panel [UIPanel at -880,0", output);
        Assert.Contains("screen=lobby windows=none", output);
        Assert.Contains("screen: slots", output);

        // Same prefs folder, so this run loads the profile the first run saved.
        string second = HostRun.Run("wait 1;state", "--prefs", prefs);
        Assert.Contains("coins=5000 crystals=10 level=1", second);
        Assert.Contains("extra_wild=100 extra_bonus=100", second);
    }
}
