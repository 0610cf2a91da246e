/*
 * Bridges to Android Java helper classes through AndroidJavaClass for several jobs: a timed local
 * notification about the next bonus, opening the market, package and version info, and a GMS
 * version check. Awake creates and initialises the shared helper, and Start clears any pending
 * notification. Quitting the application schedules a notification for when the next bonus is due.
 * AddNotification and OpenInMarket do nothing until Awake has set _utils.
 */
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using UnityEngine;

public class NotificationUtils : MonoBehaviour
{
	static AndroidJavaClass _utils;
	static bool notificationAdded = false;
	
	void Awake () 
	{
		_utils = new AndroidJavaClass("mobi.seldatra.Utils");
		_utils.CallStatic("init");
 	}

	void Start () 
    {
		RemoveNotification();
	}

	void OnApplicationQuit()
	{
		StartNotification();
	}
	
    public static void StartNotification()
    {
        // notificationAdded is only ever set to true, so a notification is scheduled at most once
        // per run.
        if(notificationAdded)
			return;
		notificationAdded = true;
		Player player = World.player;
		// The bonus amount is formatted with no decimals and replaces &value.
		string notificationText = Localization.instance.Get("text_notification_bonus").Replace("&value", string.Format("{0:0}", player.get_bonus_coins()));
		DateTime next_time = player.get_next_bonus_time();
		// The delay is the number of seconds until the next bonus. The cast truncates it, and a
		// time already past gives zero or a negative value that is passed on unchanged.
		TimeSpan timespan = next_time.Subtract(DateTime.Now);
		AddNotification("app_icon", GameConfData.Instance.m_AppName, notificationText, (int)timespan.TotalSeconds);
    }
	
    public static void RemoveNotification()
    {
        // These helpers create their own class object and dispose it by using, so they do not
        // depend on Awake.
        using (AndroidJavaClass testStar = new AndroidJavaClass("mobi.seldatra.Utils"))
        {
            testStar.CallStatic("clearTimerNotification");
        }
    }
	
	public static void AddNotification (string imageName, string titleText, string notificationText, int afterSeconds) 
	{
		if (_utils != null) _utils.CallStatic("startTimerNotification", imageName, titleText, notificationText, afterSeconds);
	}
	
	public static void OpenInMarket (string packageName) {
		if (_utils != null) _utils.CallStatic("openMarket", packageName);	
	}

    public static string getPackageName()
    {
        using (AndroidJavaClass test = new AndroidJavaClass("com.openiab.BillingActivity"))
        {
            return test.CallStatic<string>("getMyPackageName");
        }
    }

    public static string getVersionCode()
    {
        using (AndroidJavaClass test = new AndroidJavaClass("com.openiab.BillingActivity"))
        {
            return test.CallStatic<string>("getMyVersionCode");
        }
    }

    public static bool supportGMS()
    {
        int versionGMS = 0;
        using (AndroidJavaClass test = new AndroidJavaClass("mobi.seldatra.Utils"))
        {
            versionGMS = test.CallStatic<int>("getVersionGMS");
        }
        return versionGMS >= 3265100;
    }
}
