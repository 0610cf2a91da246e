/*
 * Covers the social features: Facebook login and score posting with the Parse-backed profile,
 * cached profile pictures, Google Play Games score buttons, and the Odnoklassniki group button.
 * Host-run tests pass their test user through environment variables that Host() sets and then
 * removes. In-process tests reset FB, ParseUser and FacebookManager.me in finally blocks, because
 * these are static and would otherwise carry a logged-in user into later tests.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Facebook;
using Parse;
using UnityEngine;
using Xunit;

public class SocialTests : GameTest
{
    // The stand-ins read their test user from the environment, which the host process inherits.
    static string Host(string env, string commands, params string[] args)
    {
        // env is a comma-separated list of NAME=VALUE pairs. The finally block sets each name back
        // to null, removing it even when the run throws.
        string[] pairs = env.Split(',');
        foreach (string p in pairs) Environment.SetEnvironmentVariable(p.Split('=')[0], p.Split('=')[1]);
        try { return HostRun.Run(commands, args); }
        finally { foreach (string p in pairs) Environment.SetEnvironmentVariable(p.Split('=')[0], null); }
    }

    [Fact]
    public void FacebookPlayerLogsInPostsItsScoreOnLeavingTheSlotsAndKeepsItsProfile()
    {
        string prefs = HostRun.TempDir();
        // The first run logs in, plays one spin, leaves the slots and prints state. prefs is
        // reused by the second run so the profile can be reloaded.
        string first = Host("FB_TEST_USER_ID=3001,FB_TEST_USER_NAME=Ann", "wait 3;click button_close;wait 1;click button_close;wait 1;"
            + "click location_01;wait 3;click button_ok;wait 1;click button_spin;wait 6;click button_ok;wait 1;click button_lobby;wait 1;click button_no;wait 3;state",
            "--prefs", prefs, "--seed", "7", "--world", "use_facebook=true");
        Assert.Contains("Facebook login: 3001", first);
        Assert.Contains("parse: facebook login 3001", first);
        // The regex requires the POST line to appear after the lobby click, with any number of
        // lines between them.
        Assert.Matches(@"> click button_lobby\n(.*\n)*facebook: POST me/scores\n", first);
        Assert.DoesNotContain("save failed", first);
        // Captures the four profile values from the first run, to compare with the second run's
        // state.
        string values = Regex.Match(first, @"state: player=PlayerFacebook (coins=\S+ crystals=\S+ level=\S+ experience=\S+)").Groups[1].Value;
        // The spin must have changed at least one value from this listed set.
        Assert.NotEqual("coins=5000 crystals=10 level=1 experience=0", values);

        // The second run only logs in with the same id and the same prefs. Seeing the captured
        // values again shows the profile was restored, not recreated.
        string second = Host("FB_TEST_USER_ID=3001", "wait 3;state", "--prefs", prefs, "--world", "use_facebook=true");
        Assert.Contains("state: player=PlayerFacebook " + values, second);
    }

    [Fact]
    public void PlayerFacebookValuesSurviveASaveAndReload()
    {
        FB.TestUserId = "2001";
        try
        {
            // Before FB.Init there is no logged-in user, so init leaves the player uninitialised.
            var none = new PlayerFacebook();
            none.init(null);
            Assert.False(none.isInited);
            FB.Init(null);
            // FacebookManager.me must carry the FB id before PlayerFacebook.init succeeds.
            FacebookManager.me.id = FB.UserId;
            var p = new PlayerFacebook();
            p.init(null);
            Assert.True(p.isInited);
            p.update_monets(-250.5f);
            p.set_level(3);
            p.set_experience(42.5f);
            p.update_total_bets(12.5f);
            p.update_total_wins(7.25f);
            Assert.Equal(42.5f, p.get_experience());
            // store_state persists the values. A new PlayerFacebook then reloads them, and 4749.5
            // is 5000 − 250.5.
            p.store_state();

            var q = new PlayerFacebook();
            q.init(null);
            Assert.Equal(new float[] { 4749.5f, 3, 42.5f, 12.5f, 7.25f },
                new float[] { q.get_monets(), q.get_level(), q.get_experience(), q.get_total_bets(), q.get_total_wins() });
        }
        finally
        {
            FB.Logout();
            FB.TestUserId = null;
            ParseUser.LogOut();
            FacebookManager.me = new FacebookUser();
        }
    }

    [Fact]
    public void ProfilePicturesComeFromTheDiskCacheOrElseFromTheWebAndAreCached()
    {
        string file = Path.Combine(dataDir, "web", "ann.png");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllBytes(file, new Texture2D(3, 2).EncodeToPNG());
        string url = "file://" + file;
        Texture2D got = null;
        FacebookImageDownloader.Download(url, t => got = t);
        // The download is asynchronous: nothing is delivered until the engine runs.
        Assert.Null(got);
        EngineLoop.Run(0.2f);
        Assert.Equal(3, got.width);
        Assert.True(CacheManager.isCached(url));

        // With the file gone, the second download can only come from the cache. The callback fires
        // without stepping the engine, so the cached path is synchronous.
        File.Delete(file);
        got = null;
        FacebookImageDownloader.Download(url, t => got = t);
        Assert.Equal(2, got.height);
    }

    [Fact]
    public void ARatingRowShowingAUsersCachedPictureLeavesItWhenTheRowGoes()
    {
        var shared = new Texture2D(3, 2);
        var go = new GameObject("row");
        // The row stays inactive while its fields are wired, so its enable-time code runs with
        // them in place. One UILabel serves all three label fields.
        go.SetActive(false);
        var row = go.AddComponent<UIRatingUser>();
        row.textureAvatar = go.AddComponent<UITexture>();
        row.labelPosition = go.AddComponent<UILabel>();
        row.labelName = row.labelScore = row.labelPosition;
        go.SetActive(true);
        // image_url names a file that does not exist, so the row can only show the texture it was
        // given.
        row.Init(new SocialUser { name = "ann", image = shared, image_url = Path.Combine(dataDir, "none.png") });
        EngineLoop.Run(0.2f);
        Assert.Same(shared, row.textureAvatar.mainTexture);
        UnityEngine.Object.Destroy(go);
        EngineLoop.Run(0.2f);
        // UnityEngine.Object's == reports a destroyed object as null. This checks that destroying
        // the row did not destroy the shared texture.
        Assert.True(shared != null);
    }

    [Fact]
    public void ScoreButtonsAskForGooglePlayServicesOrSubmitTheScore()
    {
        // Without GMS_VERSION set, the score button opens the update window instead of signing in.
        // The update button then opens the market page, and no gpg call is logged.
        string without = Host("GPG_TEST_ACCOUNT=ann@example.com", "wait 2;back;wait 1;click button_score;wait 1;state;click button_update_gms;wait 1",
            "--world", "use_g_plus=true");
        Assert.Contains("window: wnd_update_gms", without);
        Assert.Contains("market: com.google.android.gms", without);
        Assert.DoesNotContain("gpg:", without);

        // With GMS_VERSION present, the score button signs in and submits, and the leader board
        // button submits again. The log expects 0 and then 100 for these two submissions, each
        // followed by showing the board.
        string with = Host("GMS_VERSION=3265100,GPG_TEST_ACCOUNT=ann@example.com", "wait 2;back;wait 1;click button_score;click button_leader_board",
            "--world", "use_g_plus=true");
        Assert.Contains("gpg: sign in ann@example.com\ngpg: submit score leaderboard_coins 0\ngpg: show leader board leaderboard_coins", with);
        Assert.Contains("gpg: submit score leaderboard_coins 100\ngpg: show leader board leaderboard_coins", with);
        Assert.DoesNotContain("wnd_update_gms", with);
    }

    [Fact]
    public void OdnoklassnikiGroupButtonLogsInThenOpensTheGroup()
    {
        // The label is read before and after login to show it switches text. The two messages sent
        // to FacebookManager must log nothing under Facebook when only Odnoklassniki is enabled.
        string output = Host("OK_TEST_TOKEN=tok1", "wait 2;back;wait 1;labels button_ok_group;click button_ok_group;wait 1;labels button_ok_group;click button_ok_group;"
            + "send FacebookManager PostScore;send FacebookManager UpdateFriends",
            "--world", "use_ok_mobile=true");
        Assert.Contains("label button_ok_group/label: Log in\n> click button_ok_group\nodnoklassniki: authorization -> onSuccess", output);
        Assert.Contains("label button_ok_group/label: Our group", output);
        Assert.Contains("url: http://m.odnoklassniki.ru/group/", output);
        Assert.DoesNotContain("facebook:", output);
    }
}
