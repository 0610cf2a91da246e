/*
 * Bridges the OpenIAB billing plugin to the game. On Start it maps every SKU from the price
 * manager and initializes billing with the configured public key. While enabled it listens to the
 * OpenIABEventManager billing events. Purchases found by an inventory query and single successful
 * purchases both go through addPurchase, which credits the player and records the sale in
 * analytics, and are then passed to OpenIAB.consumeProduct. Awake stores the component in the
 * static instance and hooks Player.onBuyCoins; OnDestroy unhooks it and unbinds the billing
 * service.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using OnePF;

[Obfuscation(Exclude = true)]
public class OpenIABSlots : MonoBehaviour
{
	#region Consts

	private const string STORE_CUSTOM = "store";
	private const string SKU = "bonus";
	private string pk = string.Empty;

	#endregion

	#region Static fields

	/// <summary>
	/// Set in Awake to the most recently awoken component; OnBuyEvent reads the event through it
	/// rather than through this.
	/// </summary>
	public static OpenIABSlots instance;
	#region Public events

	public Action<string> m_PurchaseProduct;
	public Action m_MarketplaceReviewTaskShow;

	#endregion

	#region Delegates

	public EventHandler m_QuitEvent;
	public EventHandler m_RequestBonusTimer;
	public EventHandler m_OpenUrl;
	public EventHandler m_OnReportProductFulfillment;

	public DictionaryDelegate m_ListFormattedPrices;
	
	
	public EventHandler m_OnShowedGame;

	#endregion
	public bool IsBetaVersion;
	public static bool debug = false;
	internal static Dictionary<string, string> formatted_prices = new Dictionary<string, string>();

	#endregion

	#region Implementation

	internal static IEnumerator InitPrices(EventHandler m_OnUpdatePrices) {
		yield return 0;
	}

    private void OnApplicationQuit()
    {        
        string str = Localization.instance.Get("lbl_notif");
		
        // The localized text may contain the &bonus_coins placeholder, which is replaced with the
        // player's bonus coins only when there is text and a player is loaded.
        if (!string.IsNullOrEmpty(str) && World.player != null)
        {
            //get bonus coins
            str = str.Replace("&bonus_coins", World.player.get_bonus_coins().ToString());
        }
        // Without a player the timer data carries default(DateTime), so subscribers have to handle
        // that value.
        var time = World.player != null ? World.player.get_next_bonus_time() : default(DateTime);

        var data = new EventTimerData();
        data.m_Time = time;

        if (m_QuitEvent != null)
        {
            // The notification text is passed as the sender argument and the timer data as the
            // event args.
            m_QuitEvent.Invoke(str, data);
        }
    }
	
	
	
	/// <summary>
	/// Needs World.player to be set. The configured cost is rounded to a whole number for
	/// analytics; e.g. a cost of 4.99 is tracked as 5.
	/// </summary>
	private static void addPurchase(String sku){
		// track purchase analytics
		int price = Mathf.RoundToInt(GameConfData.Instance.m_priceManager.GetCostBySku(sku));
		World.player.buy(sku);
		
		GoogleAnalytics.instance.TrackItem ("Buy", sku, Application.platform.ToString (), price);
	}

	/// <summary>
	/// Forwards the player's coin purchase to m_OnReportProductFulfillment through the static
	/// instance, with a null sender and null args.
	/// </summary>
	private void OnBuyEvent()
	{
		if(instance != null && instance.m_OnReportProductFulfillment != null)
			instance.m_OnReportProductFulfillment.Invoke(null, null);
	}

    #region BaseMonoBehaviuor

    void Awake()
    {
        instance = this;
		// Subscribed here and removed in OnDestroy, so this hook lasts for the object's whole
		// lifetime rather than only while it is enabled.
		Player.onBuyCoins += OnBuyEvent;
    }

    /// <summary>
    /// Each subscription here is mirrored in OnDisable, so disabling the component stops billing
    /// callbacks and re-enabling it does not add a second handler.
    /// </summary>
    void OnEnable()
    {
        // Listen to all billing events
        OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
    }

    void OnDisable()
    {
        // Remove all event handlers
        OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
    }
	
    // Use this for initialization
    void Start()
    {
        // ios_market_prefs stays empty and is only used as a prefix for store SKUs below.
        string android_market_prefs = "";
        string ios_market_prefs = "";
        pk = GameConfData.Instance.m_Public_key;
		
		android_market_prefs = OnePF.OpenIAB_Android.STORE_GOOGLE; // Change Android market prefs here
        // Map skus for different stores
        foreach (KeyValuePair<string, Price> item in GameConfData.Instance.m_priceManager.price)
        {
            // Maps each price-manager SKU for the Google store to a store SKU built as
            // ios_market_prefs plus the key; with the empty prefix the store SKU equals the key.
            OpenIAB.mapSku(item.Key, android_market_prefs, ios_market_prefs + item.Key);
        }
		
		// Init OpenIAB
		var storeKeys = new Dictionary<string, string>();
        // The key from the game config is registered only under the Google store name, and init
        // runs after every SKU has been mapped.
        storeKeys.Add(android_market_prefs, pk);
		OpenIAB.init(storeKeys);
    }
	
	[Obfuscation(Exclude = true)]
	public static void purchaseProduct(string sku){			
		// Starts a purchase with an empty developer payload; the result arrives later through
		// purchaseSucceededEvent or purchaseFailedEvent.
		OpenIAB.purchaseProduct (sku, string.Empty);
	}
	
    [Obfuscation(Exclude = true)]
    void billingSupportedEvent()
    {
        if (World.debug)
            Debug.Log("billingSupportedEvent");
    }

    [Obfuscation(Exclude = true)]
    void billingNotSupportedEvent(string error)
    {
        if (World.debug)
            Debug.Log("billingNotSupportedEvent: " + error);
    }

    [Obfuscation(Exclude = true)]
    void queryInventorySucceededEvent(Inventory inventory)
    {
        // Every purchase still owned when the inventory is queried is credited and consumed, the
        // same path purchaseSucceededEvent takes.
        List<Purchase> purchases = inventory.GetAllPurchases();

        if (purchases == null)
        {
            return;
        }
        foreach (Purchase p in purchases)
        {
            addPurchase(p.Sku);
            OpenIAB.consumeProduct(p);
        }
    }

    [Obfuscation(Exclude = true)]
    void queryInventoryFailedEvent(string error)
    {
        if (World.debug)
            Debug.Log("queryInventoryFailedEvent: " + error);
    }

    [Obfuscation(Exclude = true)]
    void purchaseSucceededEvent(Purchase purchase)
    {
        // A null purchase is ignored and not logged.
        if (purchase == null)
        {
            return;
        }
        addPurchase(purchase.Sku);
        OpenIAB.consumeProduct(purchase);

        if (World.debug)
            Debug.Log("purchaseSucceededEvent: " + purchase);
    }

    [Obfuscation(Exclude = true)]
    void purchaseFailedEvent(string error)
    {
        if (World.debug)
            Debug.Log("purchaseFailedEvent: " + error);
    }

    [Obfuscation(Exclude = true)]
    void consumePurchaseSucceededEvent(Purchase purchase)
    {
        if (World.debug)
            Debug.Log("consumePurchaseSucceededEvent: " + purchase);
    }

    [Obfuscation(Exclude = true)]
    void consumePurchaseFailedEvent(string error)
    {
        if (World.debug)
            Debug.Log("consumePurchaseFailedEvent: " + error);
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    void OnDestroy()
    {
		Player.onBuyCoins -= OnBuyEvent;
        // Releases the billing service connection together with the coin-purchase hook.
        OpenIAB.unbindService();
    }
    #endregion

    #endregion
}
