/*
 * Tests WindowManager's queue and modal windows, how a failing window is handled, the first-pay
 * offer in a host run, and the first-pay timer. Scene() prepares an in-process scene before each
 * of these tests. It clears the queue and the modal, and adds an Anchor and the show and hide
 * tween curves. It also adds a fresh player, an inactive World and prefab builders for four
 * windows. Open() lists shown windows by their Window tag. Click presses a named button inside a
 * window, and the test fails with the refusal reason if the click is rejected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WindowTests : GameTest
{
    [Fact]
    public void TheFirstPayOfferShowsAfterTheLobbyAndClosesByItsButtonOrBack()
    {
        string prefs = HostRun.TempDir();
        // On fresh prefs the offer opens after the lobby with one window queued. The close button
        // removes it and empties the queue.
        string output = HostRun.Run("wait 2;state;labels window;click button_close;wait 1;state", "--prefs", prefs);
        Assert.Contains("window: wnd_first_pay", output);
        Assert.Contains("window/label1: 25.000 Coins\nlabel window/label2: $1.99\nlabel window/label3: +150%", output);
        Assert.Contains("windows=wnd_first_pay queued=1", output);
        Assert.Contains("window closed: wnd_first_pay", output);
        Assert.Contains("windows=none queued=0", output);

        // A second run on the same prefs shows the offer again, and the back key closes it.
        string again = HostRun.Run("wait 2;back;wait 1;state", "--prefs", prefs);
        Assert.Contains("window closed: wnd_first_pay", again);
        Assert.Contains("windows=none queued=0", again);
    }

    [Fact]
    public void QueuedWindowsShowInTheirOrderOneAfterAnotherAndAnswerByTheirButtons()
    {
        Scene();
        var closed = new List<string>();
        int drained = 0;
        Action<WindowData> log = d => closed.Add(d.window_name + "=" + d.returnParametrs);
        // The three windows are queued but not shown. The asserts below show them in reverse order
        // of adding: first_pay, then purchase_ok, then stop_extra_game.
        WindowManager.add_window_to_show_list(EGameWindow.wnd_stop_extra_game, null, log);
        WindowManager.add_window_to_show_list(EGameWindow.wnd_purchase_ok, new Dictionary<string, string> { { "label2", "+ 10000" } }, log);
        WindowManager.add_window_to_show_list(EGameWindow.wnd_first_pay, null, log);
        EngineLoop.Run(0.5f);
        Assert.Empty(Open());
        // The callback counts how many times the queue is fully drained; one is expected.
        WindowManager.show_windows_list(() => drained++);
        EngineLoop.Run(0.5f);
        Assert.Equal(new[] { "wnd_first_pay" }, Open());

        // A modal answers its listeners and leaves the queue where it was.
        var risk = new List<bool>();
        // The modal gets a list of bool listeners, and button_yes reports true to each.
        WindowManager.show_modal_window(EGameWindow.wnd_coingame_risk, new List<Action<bool>> { risk.Add });
        EngineLoop.Run(0.5f);
        Click("wnd_coingame_risk", "button_yes");
        EngineLoop.Run(1f);
        Assert.Equal(new[] { true }, risk);
        Assert.Equal(new[] { "wnd_first_pay" }, Open());
        // No queued window's callback has fired, so the modal did not touch the queue.
        Assert.Empty(closed);

        Click("wnd_first_pay", "button_close");
        // One step later first_pay is still present, because the hide tween lasts 0.3 s.
        EngineLoop.Step();
        Assert.Equal(new[] { "wnd_first_pay" }, Open());
        EngineLoop.Run(1f);
        Assert.Equal(new[] { "wnd_purchase_ok" }, Open());
        // The parameter dictionary sets the text of the child named by its key.
        Assert.Equal("+ 10000", Child("wnd_purchase_ok", "label2").GetComponent<UILabel>().text);
        Click("wnd_purchase_ok", "button_ok");
        EngineLoop.Run(1f);
        Assert.Equal(new[] { "wnd_stop_extra_game" }, Open());
        // Both buttons are clicked in one frame, but only the first answer, False from button_no,
        // reaches the callback.
        Click("wnd_stop_extra_game", "button_no");
        Click("wnd_stop_extra_game", "button_yes");
        EngineLoop.Run(1f);

        Assert.Empty(Open());
        // returnParametrs records each close: the close button gives False, OK gives True, and No
        // gives False.
        Assert.Equal(new[] { "wnd_first_pay=False", "wnd_purchase_ok=True", "wnd_stop_extra_game=False" }, closed);
        Assert.Equal(1, drained);
        Assert.Equal(0, WindowManager.count_window_in_list());
    }

    [Fact]
    public void AWindowThatCannotBeShownIsReportedAndTheQueueMovesOn()
    {
        Scene();
        var errors = new List<string>();
        // Collects only engine output lines that start with "error".
        Action<string> log = line => { if (line.StartsWith("error")) errors.Add(line); };
        EngineLoop.Output += log;
        try
        {
            // With no Anchor a window has nowhere to go; with one, wnd_purchase_ok's init fails on its location.
            UnityEngine.Object.DestroyImmediate(GameObject.Find("Anchor"));
            WindowManager.show_modal_window(EGameWindow.wnd_coingame_risk);
            WindowManager.add_window_to_show_list(EGameWindow.wnd_first_pay);
            WindowManager.show_windows_list();
            EngineLoop.Run(0.5f);
            Assert.Equal(0, WindowManager.count_window_in_list());
            new GameObject("Anchor");
            // The "location" parameter makes purchase_ok's init fail. The queue moves on to
            // stop_extra_game, which shows normally.
            WindowManager.add_window_to_show_list(EGameWindow.wnd_purchase_ok, new Dictionary<string, string> { { "location", "first" } });
            WindowManager.add_window_to_show_list(EGameWindow.wnd_stop_extra_game);
            WindowManager.show_windows_list();
            EngineLoop.Run(1f);
        }
        finally { EngineLoop.Output -= log; }
        // Three errors are logged: the modal, first_pay and purchase_ok.
        Assert.Equal(3, errors.Count);
        Assert.Equal(new[] { "wnd_stop_extra_game" }, Open());
        // The open stop_extra_game still counts as one window in the list.
        Assert.Equal(1, WindowManager.count_window_in_list());
    }

    [Fact]
    public void TheFirstPayOfferRunsUntilItsTimerIsDeleted()
    {
        World.player = new PlayerMobile();
        World.player.init((s, e) => { });
        // Starting the timers enables first_purchase, and while that timer is enabled the offer
        // can show.
        TimerManager.StartTimers(new GameObject("timers"));
        Assert.True(Window_FirstPay.CanShowWindow());
        Assert.True(TimerManager.GetTimerInfo(ETimer.first_purchase).enabled);
        // Deleting the timer disables it and stops the offer from showing.
        Window_FirstPay.delete_timer();
        Assert.False(Window_FirstPay.CanShowWindow());
        Assert.False(TimerManager.GetTimerInfo(ETimer.first_purchase).enabled);
    }

    static void Scene()
    {
        WindowManager.clear_window_list();
        WindowManager.modal_window = null;
        new GameObject("Anchor");
        // Show scales from 0.05 up to 1 over 0.3 s, and hide does the reverse.
        new GameObject("tweens").AddComponent<SlotTweenManager>().tweeners = new[]
        {
            new SlotTweenerType { type = ETweenType.window_show, curve = new AnimationCurve(new Keyframe(0, 0.05f), new Keyframe(0.3f, 1f)) },
            new SlotTweenerType { type = ETweenType.window_hide, curve = new AnimationCurve(new Keyframe(0, 1f), new Keyframe(0.3f, 0.05f)) },
        };
        World.player = new PlayerMobile();
        World.player.init((s, e) => { });
        // The first-pay window reads World's settings for its price; an inactive World runs nothing.
        var world = new GameObject("World");
        world.SetActive(false);
        World.instance = world.AddComponent<World>();
        foreach (EGameWindow w in new[] { EGameWindow.wnd_first_pay, EGameWindow.wnd_purchase_ok, EGameWindow.wnd_coingame_risk, EGameWindow.wnd_stop_extra_game })
            Resources.Register("prefabs/windows/" + w, () => WindowPrefabs.Build(w));
    }

    /// <summary>
    /// Instantiated prefabs carry a "(Clone)" suffix, which is removed so names compare with window
    /// ids.
    /// </summary>
    static string[] Open() => GameObject.FindGameObjectsWithTag("Window").Select(g => g.name.Replace("(Clone)", "")).ToArray();

    static GameObject Child(string window, string name) =>
        GameObject.FindGameObjectsWithTag("Window").Single(g => g.name.StartsWith(window)).transform.Find("window/" + name).gameObject;

    static void Click(string window, string button) => Assert.True(UICamera.Click(Child(window, button), out string why), why);
}
