/*
 * Bootstraps the scene as a singleton. Awake sets the static instance and takes the price manager
 * from GameConfData, and Start creates a mobile player and starts its init. When Facebook is
 * enabled, a coroutine waits for login, then replaces the player with a Facebook one and waits for
 * it to finish. InitApi, called by name with a "key=value;..." string, can switch to a PlayerOk.
 * OnPlayerInited then starts the ad SDKs, loads the lobby, starts timers, applies the theme,
 * schedules a first-purchase check and creates persistent service objects.
 */
using UnityEngine;
using System.Collections;
using System.Reflection;
using System;
using System.Collections.Generic;

[Obfuscation(Exclude = true)]
public class World : MonoBehaviour
{
	public static World instance;
	public bool SingleMode;
	public static Player player;
	public ESocialPlatrfom socialPlatform;
	public ETheme start_theme;
	public bool m_debug;
	public bool use_facebook;
	public bool use_ok;
	public bool use_ok_mobile;
	public bool use_g_plus;
	public bool m_use_chartboost = true;

	PriceManager m_priceManager;
	/// <summary>
	/// Like the other static getters that read instance, this works only after Awake has run.
	/// </summary>
	public static PriceManager priceManager { get { return instance.m_priceManager; } }

	/// <summary>
	/// Before any World exists, debug reports true.
	/// </summary>
	public static bool debug { get { return instance == null ? true : instance.m_debug; } }

	public UIFont m_game_font;
	public UIAtlas m_game_atlas;
	public static UIFont GameFont { get { return instance.m_game_font; } }
	public static UIAtlas GameAtlas { get { return instance.m_game_atlas; } }
	public static bool use_chartboost { get { return instance.m_use_chartboost; } }

	internal UIGamePanelHandler gamePanelContainer;

	void Awake()
	{
		// SingleMode overrides the Facebook flag set in the inspector.
		if (SingleMode)
			use_facebook = false;
		m_priceManager = GameConfData.Instance.m_priceManager;
		// Setting instance in Awake lets other scripts use the static getters from their Start.
		instance = this;
	}

	void Start()
	{
		player = new PlayerMobile();
		player.init(OnPlayerInited);
		Player.onLevelUpdated += OnPlayerLevelUp;
		if (use_facebook) StartCoroutine(ChekFBInited());
	}

	private IEnumerator ChekFBInited()
	{
		// Polls every half second until either login flag is set.
		while (!FacebookManager.isLoggedIn && !FacebookManager.hasUser)
		{
			yield return new WaitForSeconds(0.5f);
		}
		player = new PlayerFacebook();
		player.init(OnPlayerInited);
		StartCoroutine(ChekPlayerInited());
	}

	private IEnumerator ChekPlayerInited()
	{
		while ( ! player.isInited)
		{
			yield return new WaitForSeconds(0.5f);
		}
		// Called with a null sender and null args, since only the call itself matters here.
		OnPlayerInited(null, null);
		yield return 0;
	}

	/// <summary>
	/// Waits sec seconds, then invokes callbac. It has to be started with StartCoroutine.
	/// </summary>
	public IEnumerator WaitAndCall(float sec, Action callbac)
	{
		yield return new WaitForSeconds(sec);
		callbac();
		yield return 0;
	}

	private void OnPlayerLevelUp(int lvl)
	{
	}

	private void test(string message)
	{
		Application.ExternalCall("debugLog", new string[] {message + " || " + Application.absoluteURL});
	}
	[Obfuscation(Exclude = true)]
	void InitApi(string parameter)
	{
		// For example, "host/app/game.unity3d" becomes "host/app/api/".
		string URI = Application.absoluteURL.Replace("game.unity3d", string.Empty) + "api/";
		ServerHandler.absolute_uri = URI; 
		// Pairs are split on ';' and then '='. vals[1] is read only when the key is "network", and
		// "ok" is the only value recognised.
		string[] retList = parameter.Split(';');
		foreach (string ret in retList)
		{
			string[] vals = ret.Split('=');
			if (vals[0] == "network")
			{
				switch (vals[1])
				{
				case "ok":
					socialPlatform = ESocialPlatrfom.ok;
					break;
				}
			}
		}

		// For any other platform, player stays the one Start created and is initialised again
		// below.
		switch (socialPlatform)
		{
		case ESocialPlatrfom.ok:
			player = new PlayerOk();
			break;
		}

		player.init(OnPlayerInited);
	}

	private void OnPlayerInited(object sender, EventArgs e)
	{
		// The ad SDKs start before the lobby screen is requested.
		InitChartBoost();
		InitAppLovin();

		Player.PlayerInited();
		ScreenManager.load_screen(EScreen.lobby);
		TimerManager.StartTimers(this.gameObject);
		ThemeManager.set_theme(player.get_current_theme());

		// The first-purchase window is checked one second after the lobby load request.
		StartCoroutine(CheckFirstPurchace());

		InitComponents();
	}

	IEnumerator CheckFirstPurchace()
	{
		yield return new WaitForSeconds(1);
		if (Window_FirstPay.CanShowWindow())
		{
			WindowManager.show_window(EGameWindow.wnd_first_pay);
		}
	}

	//----------------------------AppLovin---------------------------------------------

	void InitAppLovin()
	{
		AppLovin.InitializeSdk();
	}
	//----------------------------END AppLovin---------------------------------------------


	//----------------------------ChartBoost---------------------------------------------

	void InitChartBoost()
	{
		if (use_chartboost)
		{
			GameObject chartboostBuilder = new GameObject("Chartboost");
			chartboostBuilder.AddComponent<ChartboostSDK.Chartboost>();
			DontDestroyOnLoad(chartboostBuilder);

			GameObject chartboostBuilderManager = new GameObject("ChartboostManager");
			chartboostBuilderManager.AddComponent<ChartboostManager>();
			DontDestroyOnLoad(chartboostBuilderManager);
		}
	}
	//----------------------------END ChartBoost---------------------------------------------

	//----------------------------Components---------------------------------------------
	void InitComponents()
	{
		// A sleepTimeout of -1 is SleepTimeout.NeverSleep, which keeps the screen on.
		Screen.sleepTimeout = -1;

		// Each service object is created only when no object of that name exists and is kept
		// across scene loads, so calling this again adds no duplicates.
		if (GameObject.Find("GooglePlus") == null)
		{
		GameObject googlePlus = new GameObject("GooglePlus");
		googlePlus.AddComponent<NerdGPG>();
		DontDestroyOnLoad(googlePlus);
		}

		if (use_ok_mobile)
		{
			// This object has no existence check and is not marked DontDestroyOnLoad.
			GameObject googleObj = new GameObject("Odnoklassniki");
			googleObj.AddComponent<Odnoklassniki>();
		}


		if (GameObject.Find("OpenIAB") == null)
		{
			GameObject IAB = new GameObject("OpenIAB");
			IAB.AddComponent<OpenIABSlots>();
			World.DontDestroyOnLoad(IAB);
		}

		if (GameObject.Find("OpenIABEventManager") == null)
		{
			GameObject IAB = new GameObject("OpenIABEventManager");
			IAB.AddComponent<OpenIABEventManager>();
			World.DontDestroyOnLoad(IAB);
		}

		if (GameObject.Find("GoogleAds") == null && NotificationUtils.supportGMS())
		{
		}

		if (GameObject.Find("GoogleAnalitics") == null)
		{
			GameObject analitics = new GameObject("GoogleAnalitics");
			analitics.AddComponent<GoogleAnalytics>();
			World.DontDestroyOnLoad(analitics);
		}

		if (GameObject.Find("Localization") != null)
			DontDestroyOnLoad(GameObject.Find("Localization"));
	}
	//----------------------------END Components---------------------------------------------

	bool purchase_ok_process = false;

	[Obfuscation(Exclude = true)]
	public void PurchaseOk(string sku)
	{
		// Passes the SKU to the page's "buy" JavaScript function.
		Application.ExternalCall("buy", new object[] {(object)sku});
		purchase_ok_process = true;
	}

	public static EGameWindow GetRandomGame()
	{
		// Range(0, 100) gives 0..99. Values 51..99 (49 of 100) pick the box game, and 0..50 (51 of
		// 100) pick the other bonus game.
		int rand = UnityEngine.Random.Range(0, 100);
		if (rand > 50)
			return EGameWindow.wnd_bonus_game_box;
		else
			return EGameWindow.wnd_bonus_game;
	}
}
