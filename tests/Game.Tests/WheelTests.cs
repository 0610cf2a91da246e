/*
 * Tests the wheel of fortune three ways. The daily wheel opens from the lobby button, and the
 * lobby wheel window is spun by a drag. A ScreenWheel is also built in-process, where the stop
 * angle and the arrow's contact with pegs choose the prize. Host tests start from ExpiredProfile
 * so the wheel is available, then compare successive state lines key by key to see which values a
 * prize paid. Screen() makes sector k pay 2^k crystals, so the crystal change measured by Stop()
 * identifies the sector.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class WheelTests : GameTest
{
    /// <summary>
    /// Player values compared between state lines; any key a prize does not name must stay
    /// unchanged.
    /// </summary>
    static readonly string[] Keys = { "coins", "crystals", "extra_wild", "extra_bonus", "extra_scatter", "wheel_discount" };

    // A player past the first day: the wheel's and the first-pay offer's times have run out.
    static string ExpiredProfile()
    {
        string prefs = HostRun.TempDir();
        Directory.CreateDirectory(prefs);
        // Both timers are stored as the string "0", so neither the wheel nor the first-pay offer
        // is still waiting.
        File.WriteAllText(Path.Combine(prefs, "PlayerPrefs.json"), "{\"NEXT_WHEEL_TIME\":[\"string\",\"0\"],\"FIRST_PAY_TIMER_EXPIRE\":[\"string\",\"0\"]}");
        return prefs;
    }

    static string[] States(string output) => Regex.Matches(output, "state: .*").Select(m => m.Value).ToArray();

    /// <summary>
    /// The leading space makes the key match only a whole name in the state line; negative values
    /// are accepted.
    /// </summary>
    static int V(string state, string key) => int.Parse(Regex.Match(state, " " + key + @"=(-?\d+)").Groups[1].Value);

    [Fact]
    public void TheDailyWheelCreditsItsSectorOnceReturnsToTheLobbyAndRestartsTheTimer()
    {
        // The script records state before the spin, after the prize window opens, and after OK
        // returns to the lobby. It then clicks the wheel button again to show it no longer opens
        // the wheel.
        string o = HostRun.Run("wait 2;state;click wheel_button;wait 2;click button_push;wait 7;labels window;state;click button_ok;wait 2;state;labels wheel_button;click wheel_button;wait 2",
            "--prefs", ExpiredProfile(), "--seed", "3");
        var s = States(o);
        // The prize window shows "+ N" in label1 and the prize type word in label2.
        var prize = Regex.Match(o, @"label1: \+ (\d+)\nlabel window/label2: (\w+)");
        int n = int.Parse(prize.Groups[1].Value);
        // Maps the prize type word to the keys it credits. Any other word names a single extra, so
        // "wild" maps to extra_wild.
        string[] paid = prize.Groups[2].Value switch
        {
            "gems" => new[] { "crystals" }, "coins" => new[] { "coins" }, "discount" => new[] { "wheel_discount" },
            "extrapack" => new[] { "extra_wild", "extra_bonus", "extra_scatter" }, var t => new[] { "extra_" + t },
        };
        foreach (string k in Keys)
        {
            // s[0] to s[1] must add N to exactly the named keys. s[1] to s[2] must change nothing,
            // so the prize is credited once.
            Assert.Equal(V(s[0], k) + (paid.Contains(k) ? n : 0), V(s[1], k));
            Assert.Equal(V(s[1], k), V(s[2], k));
        }
        Assert.Contains("screen=wheel windows=wnd_win_wheel_fortune", s[1]);
        Assert.Contains("screen=lobby windows=none", s[2]);
        // After the prize, the button shows a fresh countdown just under 24 hours.
        Assert.Matches(@"wheel_button/timer_view: 23:59:\d\d", o);
        // Only one wheel screen appears, so the second button click is refused while the timer
        // runs.
        Assert.Single(Regex.Matches(o, "screen: wheel"));

        // "Again" on the daily screen charges 10 crystals and spins anew; that prize's OK returns to the lobby.
        string again = HostRun.Run("wait 2;click wheel_button;wait 2;click button_push;wait 7;click button_wheel_again;wait 2;state;click button_push;wait 7;click button_ok;wait 2;state",
            "--prefs", ExpiredProfile(), "--seed", "3");
        s = States(again);
        // After "Again", crystals read 0 and the wheel screen is open again with no window.
        Assert.Contains("crystals=0 ", s[0]);
        Assert.Contains("screen=wheel windows=none", s[0]);
        Assert.Equal(2, Regex.Matches(again, "window: wnd_win_wheel_fortune").Count);
        Assert.Contains("screen=lobby windows=none", s[1]);
    }

    [Fact]
    public void TheLobbyWheelWindowSpinsOnADragCreditsOnceAndReplaysForTenCrystals()
    {
        string o = HostRun.Run("wait 2;state;click button_wheel;drag wheel 200 0;wait 8;state;labels window;click button_wheel_again;wait 2;state;drag wheel -200 0;wait 8;click button_ok;wait 2;state",
            "--prefs", ExpiredProfile(), "--seed", "1");
        var s = States(o);
        string text = Regex.Match(o, "label window/label1: (.*)").Groups[1].Value;
        int n = int.Parse(Regex.Match(text, @"\d+").Value);
        // "+ N" and "+ N coins" pay one value, a discount sets one, an extra pack ("+N") pays three.
        int values = n == 0 ? 0 : text.StartsWith("+") && !text.StartsWith("+ ") ? 3 : 1;
        // Every nonzero change between the two states must equal N, and their count must match
        // values.
        Assert.Equal(Enumerable.Repeat(n, values), Keys.Select(k => V(s[1], k) - V(s[0], k)).Where(d => d != 0));
        // The replay charges exactly 10 crystals.
        Assert.Equal(V(s[1], "crystals") - 10, V(s[2], "crystals"));
        Assert.Equal(2, Regex.Matches(o, "window: wnd_win_wheel_fortune").Count);
        Assert.Contains("windows=none", s[3]);
    }

    // Sector k pays 2^k crystals, so the crystals won name the sector.
    static ScreenWheel Screen(out FortuneArrowHandler arrow)
    {
        World.player = new PlayerMobile();
        World.player.init((s, e) => { });
        var screen = new GameObject("wheel").AddComponent<ScreenWheel>();
        screen.wheel = new GameObject("disc").transform;
        var push = new GameObject("button_push");
        push.AddComponent<BoxCollider>();
        screen.buttonPush = push.AddComponent<UIButton>();
        arrow = screen.arrow = new GameObject("arrow").AddComponent<FortuneArrowHandler>();
        // The arrow's tip is a trigger circle of radius 10, centred 60 units below the arrow. Pegs
        // collide with this tip.
        var tip = arrow.gameObject.AddComponent<CircleCollider2D>();
        tip.isTrigger = true;
        tip.center = new Vector2(0, -60);
        tip.radius = 10;
        screen.prizes = Enumerable.Range(0, 6).Select(k => new ScreenWheel.WheelPrize { label = new GameObject().AddComponent<UILabel>() }).ToArray();
        screen.Init(null);
        // Prizes are set after Init: sector k pays 1 << k crystals, giving 1, 2, 4, 8, 16 or 32.
        for (int k = 0; k < 6; k++)
        {
            screen.prizes[k].prizeType = ScreenWheel.EWheelPrize.gems;
            screen.prizes[k].count = 1 << k;
        }
        return screen;
    }

    /// <summary>
    /// Sets the final angle, fires the end-of-rotation message and runs 0.6 s so the prize is paid.
    /// Windows are cleared so the next stop starts clean, and the crystal gain is returned.
    /// </summary>
    static int Stop(ScreenWheel screen, float angle)
    {
        int before = World.player.get_crystals_count();
        screen.wheel.localEulerAngles = new Vector3(0, 0, angle);
        screen.SendMessage("OnEndRotation", null);
        EngineLoop.Run(0.6f);
        WindowManager.clear_window_list();
        return World.player.get_crystals_count() - before;
    }

    [Fact]
    public void TheAngleNamesTheSectorAndAPegLeftOfTheArrowHoldsThePreviousOne()
    {
        var screen = Screen(out var arrow);
        // 130° lands on sector 2, which pays 4, and 59.9° lands on sector 0, which pays 1.
        Assert.Equal(4, Stop(screen, 130));
        Assert.Equal(1, Stop(screen, 59.9f));
        var peg = new GameObject("peg");
        peg.AddComponent<CircleCollider2D>().radius = 10;
        // This peg lies about 8.2 units from the tip's centre, within the two radii of 20, so it
        // touches the tip and turns the arrow.
        peg.transform.position = new Vector3(-8, -62, 0);
        EngineLoop.Step();
        Assert.NotEqual(0f, arrow.transform.localEulerAngles.z);
        // With the peg left of the arrow, each result moves back one sector. 130° now pays 2, and
        // 10° wraps from sector 0 to sector 5, paying 32.
        Assert.Equal(2, Stop(screen, 130));
        Assert.Equal(32, Stop(screen, 10));

        peg.transform.position = new Vector3(0, 500, 0);
        EngineLoop.Run(0.2f);
        // The peg is first moved away so the contact ends, then placed to the right. There the
        // arrow registers the touch without turning, and the prize is unchanged.
        peg.transform.position = new Vector3(8, -62, 0);
        EngineLoop.Step();
        Assert.True(arrow.isTrigged);
        Assert.Equal(0f, arrow.transform.localEulerAngles.z);
        Assert.Equal(4, Stop(screen, 130));
    }

    [Fact]
    public void AWheelPrizeClearsTheStoredDiscountUnlessTheSpinIsAReplay()
    {
        var screen = Screen(out _);
        // A normal prize resets the stored purchase bonus to 0.
        World.player.set_wheel_purchase_bonus(100);
        Stop(screen, 30);
        Assert.Equal(0, World.player.get_wheel_purchase_bonus());
        World.player.set_wheel_purchase_bonus(100);
        ScreenWheel.Replay();
        // After Replay, the stop at 30° changes crystals by 10 and the bonus of 100 survives.
        Assert.Equal(10, Stop(screen, 30));
        Assert.Equal(100, World.player.get_wheel_purchase_bonus());
    }
}
