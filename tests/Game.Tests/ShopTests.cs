/*
 * Checks shop purchases: coin, gem and extra packs, the wheel bonus on coin packs, the first-pay
 * offer, crystal boosts, unpaid purchases, the boost button and the quit event. Most tests build
 * the host scene in-process with Start. They then use Click, which runs a second of engine time
 * after each click, and Buy, which arms one paid purchase before clicking. The boost test runs the
 * host process instead, where nothing is armed, so a purchase there fails as unpaid.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
    // The host's scene and prefabs in-process, up to the lobby with the first-pay offer shown: purchases go
    // OpenIABSlots → billing → PriceManager, and only this test's own TestSucceedNextPurchase pays one.
    static Player Start()
    {
        // WindowManager's list is static, so it is emptied before the scene is built.
        WindowManager.clear_window_list();
        Prefabs.RegisterAll();
        MainScene.Build(new KeyValuePair<string, string>[0]);
        // Two seconds of engine time bring up the lobby with the first-pay window.
        EngineLoop.Run(2f);
        Assert.NotNull(GameObject.Find("wnd_first_pay(Clone)"));
        return World.player;
    }

    static void Click(string name)
    {
        // UICamera.Click reports why an object could not be clicked, and that reason becomes the
        // assert message.
        Assert.True(UICamera.Click(GameObject.Find(name), out string why), why);
        EngineLoop.Run(1f);
    }

    static void Buy(string button)
    {
        // Armed right before the click so that exactly this purchase is paid.
        OnePF.OpenIAB.TestSucceedNextPurchase();
        Click(button);
    }

    [Fact]
    public void CoinPacksCreditTheirCountPlusTheWheelBonusAndTheFirstPayPackEndsTheOfferWithoutIt()
    {
        var p = Start();
        Click("button_close");
        // Baseline taken after the first-pay window is closed.
        float coins = p.get_monets();

        WindowManager.show_window(EGameWindow.wnd_add_found);
        EngineLoop.Run(1f);
        Buy("money_5");
        Assert.Equal(coins += 25000, p.get_monets());
        // A paid pack also closes the coin shop window.
        Assert.Null(GameObject.Find("wnd_add_found_new(Clone)"));

        p.set_wheel_purchase_bonus(10);
        WindowManager.show_window(EGameWindow.wnd_add_found);
        EngineLoop.Run(1f);
        // With a wheel bonus of 10 set, money_15 shows +60% and credits 120000 coins.
        Assert.Equal("+60%", GameObject.Find("money_15/label_percent").GetComponent<UILabel>().text);
        Buy("money_15");
        Assert.Equal(coins += 120000, p.get_monets());

        p.update_play_times();  // not the first play, which queues the extra marks present first
        // The first-pay button appears on the slots screen; it opens the offer.
        ScreenManager.load_screen(EScreen.slots);
        EngineLoop.Run(3f);
        Click("first_pay_button(Clone)");
        Buy("button_buy_first");
        Assert.Null(GameObject.Find("first_pay_button(Clone)"));
        // The first-pay pack credits 25000 even though the wheel bonus is still 10; afterwards no
        // button, no offer and no window, open or queued, are left.
        Assert.Equal(coins += 25000, p.get_monets());
        Assert.False(Window_FirstPay.CanShowWindow());
        Assert.Null(GameObject.Find("wnd_first_pay(Clone)"));
        Assert.Equal(0, WindowManager.count_window_in_list());
    }

    // wnd_add_gems opens modally with no queued window (as UIWindow.bonus_game_continue opens it): a purchase closes it too.
    [Fact]
    public void GemAndExtraPacksCreditTheirCountsAndAnUnknownSkuCreditsNothing()
    {
        var p = Start();
        Click("button_close");
        WindowManager.show_modal_window(EGameWindow.wnd_add_gems);
        EngineLoop.Run(1f);
        Buy("gems_5");
        // A new profile's 10 crystals plus 64 from gems_5.
        Assert.Equal(10 + 64, p.get_crystals_count());
        Assert.Null(GameObject.Find("wnd_add_gems(Clone)"));

        foreach (string pack in new[] { "extra_pack", "wild" })
        {
            WindowManager.show_window(EGameWindow.wnd_extra_pack);
            EngineLoop.Run(1f);
            Buy(pack);
        }
        // Totals after both packs, on top of what the new profile started with.
        Assert.Equal(new[] { 100, 200, 100 }, new[] { p.get_extra_bonus_count(), p.get_extra_wild_count(), p.get_extra_scatter_count() });

        float coins = p.get_monets();
        OnePF.OpenIAB.TestSucceedNextPurchase();
        // An unknown sku with a purchase armed leaves coins, crystals and extras unchanged.
        OpenIABSlots.purchaseProduct("no_such_pack");
        Assert.Equal(coins, p.get_monets());
        Assert.Equal(74, p.get_crystals_count());
        Assert.Equal(100, p.get_extra_bonus_count());
    }

    [Fact]
    public void BoostsAreBoughtForCrystalsAndTheShopListsPacksWhoseClickFailsAsUnpaid()
    {
        string prefs = HostRun.TempDir();
        Directory.CreateDirectory(prefs);
        // Only 5 coins and one play saved; other keys take their defaults, which include 10
        // crystals.
        File.WriteAllText(Path.Combine(prefs, "PlayerPrefs.json"), "{\"MONETS\":[\"float\",\"5\"],\"PLAY_TIMES\":[\"int\",\"1\"]}");
        string output = HostRun.Run("wait 2;click button_close;wait 1;click location_01;wait 3;click button_boost;wait 1;click boost_20;wait 1;"
            + "state;click button_close;wait 1;click button_boost;wait 1;click boost_5;wait 1;state;"
            + "click button_spin;wait 1;labels window;click money_5;wait 1;state", "--prefs", prefs);
        // Each "state:" line, in order.
        string[] states = Regex.Matches(output, @"state: .*").Select(m => m.Value).ToArray();
        Assert.Contains("window: wnd_add_gems", output);
        // boost_20 was not bought: the crystals are still 10 and the gem shop opened instead.
        Assert.Contains("coins=5 crystals=10 ", states[0]);
        Assert.Contains("coins=5 crystals=5 ", states[1]);
        Assert.Contains("boost=5 wheel_discount=0 screen=slots windows=none", states[1]);
        Assert.Contains("window: wnd_add_found_new", output);
        Assert.Contains("label window/money_100/label_name: 3000000 Coins", output);
        Assert.Contains("label window/money_100/label_percent: +500%", output);
        Assert.Contains("label window/money_100/label_price: $99.99", output);
        Assert.Contains("billing: purchase money_5 failed: unpaid", output);
        // The third state equals the second except that the coin shop is open and queued, so the
        // unpaid click and the spin changed no balance.
        Assert.Equal(states[1].Replace("windows=none", "windows=wnd_add_found_new").Replace("queued=0", "queued=1"), states[2]);
    }

    [Fact]
    public void TheBoostButtonIsOffWhileABoostRunsAndOnAgainWhenItEnds()
    {
        World.player = new PlayerMobile();
        World.player.init((s, e) => { });
        var slots = new GameObject("slots");
        ShopPrefabs.AddToSlots(slots);
        var button = slots.GetComponentInChildren<SlotBoostButton>();
        // The collider follows the boost counter at once, with no engine step.
        World.player.set_boost_counter(5);
        Assert.False(button.m_collider.enabled);
        World.player.set_boost_counter(0);
        Assert.True(button.m_collider.enabled);
        Assert.Equal("but_boost_on", button.spriteBg.spriteName);
    }

    [Fact]
    public void QuittingBeforeThePlayerExistsStillSendsTheQuitEvent()
    {
        // With no player, quitting must print no error and still call the quit event with a string
        // sender.
        World.player = null;
        var log = new List<string>();
        System.Action<string> listen = log.Add;
        string text = null;
        new GameObject("store").AddComponent<OpenIABSlots>().m_QuitEvent = (s, e) => text = (string)s;
        EngineLoop.Output += listen;
        try { EngineLoop.Quit(); }
        finally { EngineLoop.Output -= listen; }
        Assert.DoesNotContain(log, l => l.StartsWith("error:"));
        Assert.NotNull(text);
    }
}
