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
        World.player.init((s, e) => { });
        var expired = new List<ETimer>();
        TimerManager.EventTimer onExpire = t => expired.Add(t);
        TimerManager.OnTimerExpire += onExpire;
        try
        {
            TimerManager.StartTimers(new GameObject("timers"));
            EngineLoop.Step();
            Assert.Empty(expired);
            TimerManager.GetTimerInfo(ETimer.bonus).time = DateTime.Now.AddSeconds(-1);
            EngineLoop.Run(0.3f);
            Assert.Equal(new[] { ETimer.bonus }, expired);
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
        TweenAlpha.Begin(go, 1f, 1f, 0.25f, t => ended++);
        EngineLoop.Run(0.5f);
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

        EngineLoop.Reset();
        Application.persistentDataPath = dataDir;
        World.player = new PlayerMobile();
        World.player.init((s, e) => { });
        Assert.Equal(before + 25000, World.player.get_monets());
    }
}
