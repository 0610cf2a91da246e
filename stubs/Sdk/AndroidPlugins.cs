// Stand-in for the Java plugins reached through AndroidJavaClass (seldatra Utils and GoogleAds, OpenIAB's BillingActivity, Odnoklassniki SDK): records what is asked.
using System;
using UnityEngine;

namespace mobi.seldatra
{
    public static class Utils
    {
        // Setting: the Google Play services version the device reports (0 = none).
        public static int VersionGMS = int.TryParse(Environment.GetEnvironmentVariable("GMS_VERSION"), out int v) ? v : 0;

        public static void init() { }

        public static void clearTimerNotification() { EngineLoop.Report("notification: cleared"); }

        public static void startTimerNotification(string icon, string title, string text, int afterSeconds)
        {
            EngineLoop.Report("notification: in " + afterSeconds + " s, " + title + ": " + text);
        }

        public static void openMarket(string packageName) { EngineLoop.Report("market: " + packageName); }

        public static int getVersionGMS() { return VersionGMS; }
    }

    public static class GoogleAds
    {
        public static int bannerGravity;
        static bool bannerLoaded, interstitialLoaded;

        public static void loadBanner(string unitId) { EngineLoop.Report("ads: load banner " + unitId); bannerLoaded = true; }

        public static void showBanner(bool show) { EngineLoop.Report(show ? "ads: banner shown, gravity " + bannerGravity : "ads: banner hidden"); }

        // When loaded, the plugin answers the named object's method through UnitySendMessage.
        public static void loadInterstitialAd(string unitId, string objectName, string method)
        {
            EngineLoop.Report("ads: load interstitial " + unitId);
            interstitialLoaded = true;
            if (!string.IsNullOrEmpty(method)) com.unity3d.player.UnityPlayer.UnitySendMessage(objectName, method, "loaded");
        }

        public static void showInterstitialAd() { EngineLoop.Report("ads: interstitial shown"); interstitialLoaded = false; }

        public static bool canShowInterstitial() { return interstitialLoaded; }

        public static bool canShowBanner() { return bannerLoaded; }
    }
}

namespace com.openiab
{
    public static class BillingActivity
    {
        // Settings: the installed package's name and version code.
        public static string PackageName = "com.example.slots";
        public static string VersionCode = "1";

        public static string getMyPackageName() { return PackageName; }

        public static string getMyVersionCode() { return VersionCode; }
    }
}

namespace ru.ok.android.sdk
{
    public class Odnoklassniki
    {
        // Setting: the token the test user's authorization grants (none -> the user cancels).
        public static string TestToken = Environment.GetEnvironmentVariable("OK_TEST_TOKEN");

        bool hasToken;
        AndroidJavaProxy listener;

        public static Odnoklassniki createInstance(object context, string appId, string secretKey, string publicKey)
        {
            EngineLoop.Report("odnoklassniki: create " + appId);
            return new Odnoklassniki();
        }

        public bool hasAccessToken() { return hasToken; }

        public void setTokenRequestListener(AndroidJavaProxy listener) { this.listener = listener; }

        /// <summary>
        /// Answers at once, before the call returns; the Odnoklassniki SDK opens its login screen
        /// and calls the listener later.
        /// </summary>
        public void requestAuthorization(object context)
        {
            hasToken = !string.IsNullOrEmpty(TestToken);
            string answer = hasToken ? "onSuccess" : "onCancel";
            EngineLoop.Report("odnoklassniki: authorization -> " + answer);
            if (listener != null) listener.Invoke(answer, hasToken ? new object[] { TestToken } : new object[0]);
        }
    }
}
