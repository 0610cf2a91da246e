/*
 * Host runs check that music, sound and language switched in the lobby survive a restart, and that
 * the bonus reminder is cleared at start and scheduled at quit. SoundEffectTests checks in-process
 * that PlayFX plays only with sound enabled.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class SettingsTests
{
    [Fact]
    public void MusicSoundAndLanguageSwitchInTheLobbyAndStaySwitchedAfterARestart()
    {
        string prefs = HostRun.TempDir();
        // The same prefs folder is reused by the second run.
        string first = HostRun.Run("wait 1;click checkbox_music;click checkbox_sound;click language;click Russian;labels", "--prefs", prefs);
        Assert.Contains("sound: game_music", first);
        Assert.Contains("sound stopped: game_music", first);
        Assert.Contains("location_01/label_location: Зелёная долина", first);

        string second = HostRun.Run("wait 2;tree settings;labels language", "--prefs", prefs);
        // Music stays off after the restart, so game_music never starts.
        Assert.DoesNotContain("sound: game_music", second);
        // Both the music and the sound box show their on-mark hidden.
        Assert.Equal(2, Regex.Matches(second, @"check \[sprite checkbox_on alpha=0\]").Count);
        Assert.Contains("label_language: Russian", second);
    }

    [Fact]
    public void TheReminderIsClearedOnStartAndScheduledOnQuitForTheNextBonus()
    {
        string output = HostRun.Run("wait 1", "--prefs", HostRun.TempDir());
        Assert.Contains("notification: cleared", output);
        var m = Regex.Match(output, @"notification: in (\d+) s, Slots: Your bonus of 0 coins is waiting!");
        Assert.True(m.Success, output);
        // The reminder is about three hours (10800 s) ahead, and it is printed only after the quit
        // command.
        Assert.InRange(int.Parse(m.Groups[1].Value), 10700, 10800);
        Assert.True(m.Index > output.LastIndexOf("> quit"));
    }
}

public class SoundEffectTests : GameTest
{
    [Fact]
    public void EffectsPlayFromTheirPlaceholderClipsOnlyWithSoundOn()
    {
        string[] names = { "window-open", "window-close", "cash", "spring", "round1", "round2", "round3", "wheel_click", "cut_4_nojny", "sfx_alchemy_game_over", "airplane" };
        var played = new List<string>();
        // Seven characters strip the "sound: " prefix, leaving the effect name.
        System.Action<string> listen = l => { if (l.StartsWith("sound: ")) played.Add(l.Substring(7)); };
        EngineLoop.Output += listen;
        try
        {
            SoundManager.set_enable_sound(false);
            foreach (string n in names) SoundManager.PlayFX(n);
            Assert.Empty(played);
            SoundManager.set_enable_sound(true);
            foreach (string n in names) SoundManager.PlayFX(n);
            // Each effect played once, in call order.
            Assert.Equal(names, played);
        }
        finally { EngineLoop.Output -= listen; }
    }
}
