// Stand-in for the Chartboost 5 Unity SDK (ChartboostSDK.Chartboost, CBLocation) and the game's ChartboostManager: no ad network, records what is asked.
using System;
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");
        readonly string name;
        CBLocation(string name) { this.name = name; }
        public override string ToString() { return name; }
    }

    public class Chartboost : MonoBehaviour
    {
        public static event Action<CBLocation> didCacheRewardedVideo;
        public static event Action<CBLocation> didCloseRewardedVideo;

        void Awake() { EngineLoop.Report("chartboost: init"); }

        /// <summary>
        /// In this stub this always gives false and neither event is ever raised. Chartboost
        /// answers true once a rewarded video is cached and raises didCacheRewardedVideo when
        /// caching finishes.
        /// </summary>
        public static bool hasRewardedVideo(CBLocation location) { return false; }

        public static void cacheRewardedVideo(CBLocation location) { EngineLoop.Report("chartboost: cache rewarded video " + location); }

        public static void showRewardedVideo(CBLocation location) { EngineLoop.Report("chartboost: show rewarded video " + location); }
    }
}

public class ChartboostManager : MonoBehaviour
{
}
