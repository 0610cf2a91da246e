using UnityEngine;

//The class Gravity is the android Gravity class.
public class Gravity {
    public static int TOP = 0x30;
    public static int BOTTOM = 0x50;
    public static int CENTER = 0x11;
}


public class GoogleAdsHandler : MonoBehaviour {

    //Instance of the Unity script in the scene
    static GoogleAdsHandler instance;
    //Banner ad unit id
    static string BANNER_AD_UNIT_ID = "YOUR_BANNER_AD_UNIT_ID";
    //Interstitial ad unit id
    static string INTERS_AD_UNIT_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";

    /// <summary>
    /// 0x50 | 0x11 = 0x51, bottom combined with centre.
    /// </summary>
    static int bannerGravity = (Gravity.BOTTOM | Gravity.CENTER);


    void Awake()
    {
        // The last object to run Awake wins. Until one does, the static calls return without
        // acting, except the CanShow checks.
        instance = this;
    }
   
    /// <summary>
    /// Loads the banner.
    /// </summary>
    public static void LoadBanner()
    {
        if (instance == null)
            return;
        using (AndroidJavaClass pluginClass = new AndroidJavaClass("mobi.seldatra.GoogleAds"))
        {
            pluginClass.CallStatic("loadBanner", BANNER_AD_UNIT_ID);
        }
    }

    /// <summary>
    /// Shows the banner at the bottom.
    /// If the banner can not be shown yet, it is loaded instead.
    /// </summary>
    public static void ShowBanner()
    {
        if (instance == null)
            return;

        // A banner that isn't ready is only loaded here, so ShowBanner has to be called again
        // later to show it.
        if (!CanShowBanner())
        {
            LoadBanner();
            return;
        }
        using (AndroidJavaClass pluginClass = new AndroidJavaClass("mobi.seldatra.GoogleAds"))
        {
            // The gravity is set before showBanner is called.
            pluginClass.SetStatic("bannerGravity", bannerGravity);
            pluginClass.CallStatic("showBanner", true);
        }
    }

    public static void HideBanner()
    {
        if (instance == null)
            return;

        using (AndroidJavaClass pluginClass = new AndroidJavaClass("mobi.seldatra.GoogleAds"))
        {
            pluginClass.CallStatic("showBanner", false);
        }
    }

    /// <summary>
    /// Loads the Google Interstitial.
    /// Shows automatic in case first = true
    /// </summary>
    /// <param name="first">If set to <c>true</c>.</param>
    public static void LoadInterstitialAd(bool first = true)
    {
        if (instance == null)
            return;
        using (AndroidJavaClass pluginClass = new AndroidJavaClass("mobi.seldatra.GoogleAds"))
        {
            Debug.LogWarning("LoadInterstitialAd = " + instance.name);
            // The Java side gets this GameObject's name and a method name to call back on. With
            // first true that method is ShowInterstitialAd, and with first false the name is
            // empty.
            pluginClass.CallStatic("loadInterstitialAd", INTERS_AD_UNIT_ID, instance.name, first ? "ShowInterstitialAd" : string.Empty);
        }
    }
   
    /// <summary>
    /// Shows the classic interstitial.
    /// </summary>
    public static void ShowInterstitial()
    {
        if (instance == null)
            return;

        // The empty result skips the "closed" branch and shows the ad.
        instance.ShowInterstitialAd(string.Empty);
    }


    /// <summary>
    /// Shows the classic interstitial.
    /// </summary>
    void ShowInterstitialAd(string rezult)
    {
        if (instance == null)
            return;
        
        // "closed" reloads with first false, so the new load passes no ShowInterstitialAd name.
        if(rezult == "closed") 
        {
            LoadInterstitialAd(false);
            return;
        }
        using (AndroidJavaClass pluginClass = new AndroidJavaClass("mobi.seldatra.GoogleAds"))
        {
            pluginClass.CallStatic("showInterstitialAd");
        }
    }



    /// <summary>Method which check if can show interstitial of Google.
    /// </summary>
    public static bool CanShowInterstitialAd()
    {
        using (AndroidJavaClass pluginClass = new AndroidJavaClass("mobi.seldatra.GoogleAds"))
        {
            return pluginClass.CallStatic<bool>("canShowInterstitial");
        }
    }

    /// <summary>
    /// Method which check if can show banner.
    /// </summary>
    public static bool CanShowBanner()
    {
        using (AndroidJavaClass pluginClass = new AndroidJavaClass("mobi.seldatra.GoogleAds"))
        {
            return pluginClass.CallStatic<bool>("canShowBanner");
        }
    }

}
