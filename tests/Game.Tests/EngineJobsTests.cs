/*
 * Drives engine-side jobs through the test engine loop: a timer coroutine, an alpha tween, a coin
 * purchase that must persist, and the loading overlay. Each test inherits GameTest, so it starts
 * with a reset EngineLoop and its own data folder. EngineLoop.Step and EngineLoop.Run advance
 * engine time for coroutines and tweens. Handlers added to static events are removed in finally,
 * because a static event would otherwise keep them for later tests.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EngineJobsTests : GameTest
{
    [Fact]
    public void TimerManagerExpiresAPassedTimerFromItsCoroutine()
    {
        World.player = new PlayerMobile();
        // The init callback is a no-op; the timer test only needs World.player to exist.
        World.player.init((s, e) => { });
        var expired = new List<ETimer>();
        // Kept in a local so the very same delegate can be unsubscribed in finally.
        TimerManager.EventTimer onExpire = t => expired.Add(t);
        TimerManager.OnTimerExpire += onExpire;
        try
        {
            TimerManager.StartTimers(new GameObject("timers"));
            // One step before any timer is due must expire nothing, so timers that have not passed
            // are never reported.
            EngineLoop.Step();
            Assert.Empty(expired);
            // Setting the bonus timer's time one second in the past makes it due; 0.3 s of engine
            // time lets the coroutine notice it.
            TimerManager.GetTimerInfo(ETimer.bonus).time = DateTime.Now.AddSeconds(-1);
            EngineLoop.Run(0.3f);
            Assert.Equal(new[] { ETimer.bonus }, expired);
            // Another second with still one entry shows a passed timer is reported once, not on
            // every check.
            EngineLoop.Run(1f);
            Assert.Single(expired);
        }
        finally { TimerManager.OnTimerExpire -= onExpire; }
    }

    [Fact]
    public void TweenAlphaReachesItsAlphaAndCallsItsEndAction()
    {
        var go = new GameObject("fade");
        var label = go.AddComponent<UILabel>();
        int ended = 0;
        // The asserts expect a fade of about one second toward alpha 0.25, with the end action
        // called once when it finishes.
        TweenAlpha.Begin(go, 1f, 1f, 0.25f, t => ended++);
        EngineLoop.Run(0.5f);
        // Halfway through, the alpha lies strictly between its start and the target, and the end
        // action has not run yet.
        Assert.InRange(label.alpha, 0.3f, 0.95f);
        Assert.Equal(0, ended);
        EngineLoop.Run(1f);
        Assert.Equal(0.25f, label.alpha, 3);
        Assert.Equal(1, ended);
    }

    [Fact]
    public void BoughtCoinsAreCreditedAndKeptAcrossAReload()
    {
        World.player = new PlayerMobile();
        World.player.init((s, e) => { });
        float before = World.player.get_monets();
        Assert.True(new PriceManager().BuyProccess("money_5"));
        Assert.Equal(before + 25000, World.player.get_monets());

        // Repeats the GameTest setup but keeps the same dataDir, so the new player loads what the
        // purchase saved to disk.
        EngineLoop.Reset();
        Application.persistentDataPath = dataDir;
        World.player = new PlayerMobile();
        World.player.init((s, e) => { });
        Assert.Equal(before + 25000, World.player.get_monets());
    }

    [Fact]
    public void TheLoadingOverlayShownAgainWhileItFadesOutStaysShown()
    {
        var go = new GameObject("Transition");
        // The object stays inactive while its parts are attached and wired, so the component is
        // enabled only once they are all set.
        go.SetActive(false);
        var transition = go.AddComponent<Transition>();
        transition.collider = go.AddComponent<BoxCollider>();
        transition.sprite = new GameObject("sprite").AddComponent<UISprite>();
        transition.spriteLoader = new GameObject("sprite_loader").AddComponent<UISprite>();
        transition.spriteLoader.gameObject.AddComponent<UISpriteAnimation>();
        transition.labelLoading = new GameObject("label_loading").AddComponent<UILabel>();
        foreach (UIWidget w in new UIWidget[] { transition.sprite, transition.spriteLoader, transition.labelLoading })
            w.transform.parent = go.transform;
        go.SetActive(true);

        Transition.Set(false);
        EngineLoop.Run(0.2f);
        // Showing again 0.2 s into the fade-out must win over the pending hide: after a second it
        // is fully opaque with the loader running.
        Transition.Set(true);
        EngineLoop.Run(1f);
        Assert.True(Transition.isActive());
        Assert.Equal(1f, transition.sprite.alpha);
        Assert.True(transition.spriteLoader.gameObject.activeSelf);

        // A plain hide afterwards still completes.
        Transition.Set(false);
        EngineLoop.Run(1f);
        Assert.False(Transition.isActive());
    }
}
