/*
 * Checks the web profile flow against a real GameServer process on a free local port. The server
 * is seeded through Store, the host is run against it, and the host's progress upload is then
 * looked for in the server's log. Smaller tests cover the PacketStoreState encode and decode round
 * trip, how UserState reads a reply and sets the static session id, and how RatingData numbers a
 * leader board.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ServerTests
{
    [Fact]
    public void TheWebProfileComesFromTheServerGoesBackToItAndIsRanked()
    {
        // Binding to port 0 lets the system choose a free port, which is released for the server
        // to bind.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        string url = "http://127.0.0.1:" + port + "/";
        var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "GameServer.dll"));
        info.ArgumentList.Add("--port");
        info.ArgumentList.Add(port.ToString());
        var log = new BlockingCollection<string>();
        string output;
        using (var server = Process.Start(info))
        {
            // Lines arrive on another thread, so they go into a BlockingCollection; the null that
            // ends the stream is skipped.
            server.OutputDataReceived += (s, e) => { if (e.Data != null) log.Add(e.Data); };
            server.BeginOutputReadLine();
            try
            {
                // Waits up to 20 s for the first line, which must be the server's start banner,
                // before sending anything.
                Assert.True(log.TryTake(out string first, 20000) && first.StartsWith("game server:"));
                // Two stored profiles, a rival at level 3 and the player at level 2, so the rating
                // lists the rival first.
                Store(url + "rival/api/", "level=3&experience=900");
                Store(url + "api/", "level=2&experience=450&money=7777&logins_cnt=3");
                output = HostRun.Run("wait 2;send World InitApi network=ok;wait 3;state;labels social_rating_window;send World PurchaseOk coins_1",
                    "--url", url + "game.unity3d", "--prefs", HostRun.TempDir());
            }
            finally { server.Kill(); server.WaitForExit(); }
        }
        Assert.Contains("player=PlayerOk coins=7777 crystals=0 level=2 experience=150", output);
        Assert.Matches(new Regex("label_friends: Friends: 2 place.*label_position: 1.*label_name: rival.*label_position: 2.*label_name: player", RegexOptions.Singleline), output);
        Assert.Contains("external: buy coins_1", output);
        // The server log must show the host storing the player's progress back and fetching the
        // rival's avatar.
        string received = string.Join("\n", log);
        Assert.Contains("progress/store player level=2 experience=450 money=7777 lines=1 bet=1", received);
        Assert.Contains("avatar rival.png", received);

        // With the server gone the host falls back to a 0-coin player and stays in the lobby.
        string stopped = HostRun.Run("wait 2;send World InitApi network=ok;wait 3;state", "--url", url + "game.unity3d", "--prefs", HostRun.TempDir());
        Assert.Contains("player=PlayerOk coins=0", stopped);
        Assert.Contains("screen=lobby", stopped);
    }

    /// <summary>
    /// Splits "k=v&amp;k=v" into form fields, encodes the form, posts it with the packet's URL
    /// suffix, then decodes the reply; the reply must carry no error and a money field.
    /// </summary>
    static void Store(string api, string fields)
    {
        var form = new WWWForm();
        foreach (string pair in fields.Split('&')) form.AddField(pair.Split('=')[0], pair.Split('=')[1]);
        var packet = new PacketStoreState(form);
        // Must run before the WWW is built, since the form body sent is the encoded one.
        packet.Cript();
        var w = new WWW(api + packet.GetAddUrl(), packet.m_form);
        packet.Decript(w);
        Assert.Null(w.error);
        Assert.Contains("\"money\"", packet.request_text);
    }

    [Fact]
    public void TheFormGoesOutXoredInBase64AndAReplyDecodesBack()
    {
        var packet = new PacketStoreState(new WWWForm());
        packet.m_form.AddField("money", "12.5");
        packet.m_form.AddField("name", "Аня & Co");
        packet.Cript();
        string body = System.Text.Encoding.UTF8.GetString(packet.m_form.data);
        Assert.StartsWith("data=", body);
        string file = Path.GetTempFileName();
        // Substring(5) drops "data="; the url-decoded rest is written to a file, which WWW then
        // reads back as a reply.
        File.WriteAllText(file, WebUtility.UrlDecode(body.Substring(5)));
        packet.Decript(new WWW(file));
        File.Delete(file);
        // Decoding restores the url-encoded form, with non-ASCII text and the ampersand intact.
        Assert.Equal("money=12.5&name=" + WebUtility.UrlEncode("Аня & Co"), packet.request_text);
    }

    [Fact]
    public void UserStateTakesTheUserFieldsAndTheSessionOnlyFromAUserReply()
    {
        // UserState writes the session id into the static ServerHandler.ss, so it is cleared
        // before and after the test to keep other tests free of it.
        ServerHandler.ss = string.Empty;
        // Without a "user" object nothing is taken: level 1, 0 coins, green theme, session
        // untouched.
        var none = new UserState("{\"level\":5,\"money\":10}");
        Assert.Equal(1, none.m_level);
        Assert.Equal(0f, none.m_monets);
        Assert.Equal(ETheme.green, none.m_curr_theme);
        Assert.Equal(string.Empty, ServerHandler.ss);

        // logins_cnt becomes m_play_times; theme and prev_theme are cast to ETheme.
        var state = new UserState("{\"user\":{\"level\":4,\"experience\":2100.5,\"money\":321,\"theme\":3,\"prev_theme\":5,\"logins_cnt\":2,\"session_id\":\"abc\"}}");
        Assert.Equal(4, state.m_level);
        Assert.Equal(2100.5f, state.m_experience);
        Assert.Equal(321f, state.m_monets);
        Assert.Equal((ETheme)3, state.m_curr_theme);
        Assert.Equal((ETheme)5, state.m_last_theme);
        Assert.Equal(2, state.m_play_times);
        Assert.Equal("abc", ServerHandler.ss);
        ServerHandler.ss = string.Empty;
    }

    [Fact]
    public void RatingPositionsFollowTheReplyOrderOnEitherBoard()
    {
        string rows = "[{\"user\":{\"name\":\"b\",\"oauth_img\":\"u\"}},{\"user\":{\"name\":\"a\"}}]";
        // Positions are 1-based in reply order; a missing oauth_img gives an empty image url; own
        // positions are kept as strings.
        var all = new RatingData("{\"leader_board\":" + rows + ",\"leader_board_positions\":{\"friends\":2,\"all\":7}}");
        Assert.False(all.is_friend);
        Assert.Equal(new[] { "b:1:u", "a:2:" }, all.users.ConvertAll(u => u.name + ":" + u.position + ":" + u.image_url).ToArray());
        Assert.Equal("2", all.my_position_friends);
        Assert.Equal("7", all.my_position_averall);

        // A friends_leader_board reply marks the board as friends and leaves the overall position
        // empty.
        var friends = new RatingData("{\"friends_leader_board\":" + rows + "}");
        Assert.True(friends.is_friend);
        Assert.Equal(2, friends.users.Count);
        Assert.Equal(string.Empty, friends.my_position_averall);
    }
}
