// Stand-in for the OpenIAB 0.9 Unity plugin (OnePF.OpenIAB, Inventory, Purchase, OpenIABEventManager): every purchase fails as unpaid unless a test allows one.
using System;
using System.Collections.Generic;
using OnePF;
using UnityEngine;

namespace OnePF
{
    public enum OptionsVerifyMode { VERIFY_EVERYTHING, VERIFY_SKIP, VERIFY_ONLY_KNOWN }

    public class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public class Purchase
    {
        public string Sku { get; internal set; }
        public string OrderId { get; internal set; }
        public string DeveloperPayload { get; internal set; }

        public override string ToString() { return "SKU:" + Sku + ";orderId:" + OrderId + ";payload:" + DeveloperPayload; }
    }

    public class Inventory
    {
        /// <summary>
        /// The list is always empty in this stub, so nothing owned is ever found; the OpenIAB
        /// plugin's inventory lists the purchases the store reports.
        /// </summary>
        public List<Purchase> GetAllPurchases() { return new List<Purchase>(); }
    }

    public static class OpenIAB
    {
        static int paidPurchases;
        static int orders;

        // Test hook: the next purchaseProduct call succeeds as paid.
        public static void TestSucceedNextPurchase() { paidPurchases++; }

        public static void init(Dictionary<string, string> storeKeys)
        {
            EngineLoop.Report("billing: init " + string.Join(",", storeKeys.Keys));
            OpenIABEventManager.Raise(OpenIABEventManager.billingSupportedEvent);
        }

        /// <summary>
        /// This stub ignores its arguments and keeps no mapping; the OpenIAB plugin records which
        /// store SKU stands for the app SKU in the named store.
        /// </summary>
        public static void mapSku(string sku, string storeName, string storeSku) { }

        public static void purchaseProduct(string sku, string developerPayload = "")
        {
            if (paidPurchases == 0)
            {
                EngineLoop.Report("billing: purchase " + sku + " failed: unpaid");
                OpenIABEventManager.Raise(OpenIABEventManager.purchaseFailedEvent, "unpaid");
                return;
            }
            paidPurchases--;
            EngineLoop.Report("billing: purchase " + sku + " paid (test)");
            OpenIABEventManager.Raise(OpenIABEventManager.purchaseSucceededEvent,
                new Purchase { Sku = sku, OrderId = "test-order-" + ++orders, DeveloperPayload = developerPayload });
        }

        public static void consumeProduct(Purchase purchase)
        {
            EngineLoop.Report("billing: consume " + purchase.Sku);
            OpenIABEventManager.Raise(OpenIABEventManager.consumePurchaseSucceededEvent, purchase);
        }

        public static void queryInventory()
        {
            EngineLoop.Report("billing: query inventory");
            OpenIABEventManager.Raise(OpenIABEventManager.queryInventorySucceededEvent, new Inventory());
        }

        public static void unbindService() { EngineLoop.Report("billing: unbind"); }
    }
}

public class OpenIABEventManager : MonoBehaviour
{
    public static Action billingSupportedEvent;
    public static Action<string> billingNotSupportedEvent;
    public static Action<Inventory> queryInventorySucceededEvent;
    public static Action<string> queryInventoryFailedEvent;
    public static Action<Purchase> purchaseSucceededEvent;
    public static Action<string> purchaseFailedEvent;
    public static Action<Purchase> consumePurchaseSucceededEvent;
    public static Action<string> consumePurchaseFailedEvent;

    internal static void Raise(Action handler) { if (handler != null) handler(); }

    internal static void Raise<T>(Action<T> handler, T arg) { if (handler != null) handler(arg); }
}
