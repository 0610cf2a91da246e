using System.Collections.Generic;
using System;
using OnePF;

namespace OnePF
{
    /// <summary>
    /// Store setup options. Every field is public and has a default, so an instance made with the
    /// parameterless constructor can be used as it is.
    /// </summary>
    public class Options
    {
        /// <summary>
        /// Defaults are 5000 ms for store discovery and binding, and 10000 ms for the inventory
        /// check after binding.
        /// </summary>
        private const int DISCOVER_TIMEOUT_MS = 5000;
        private const int INVENTORY_CHECK_TIMEOUT_MS = 10000;


        public Options()
        {
        }

        /// <summary>
        /// Timeout of store discovery and binding in milliseconds
        /// </summary>
        public int discoveryTimeoutMs = DISCOVER_TIMEOUT_MS;
        /// <summary>
        /// Enables check inventory after bind
        /// </summary>
        public bool checkInventory = true;
        /// <summary>
        /// Sets timeout of check inventory
        /// </summary>
        public int checkInventoryTimeoutMs = INVENTORY_CHECK_TIMEOUT_MS;
        /// <summary>
        /// Tells OpenIAB the default verify option
        /// </summary>
        public OptionsVerifyMode verifyMode;
        /// <summary>
        /// Dictionary of public keys for different stores. Key shold contain 
        /// store name while value is it's public key. Names of the 
        /// stores are stored in OpeniIAB.STORE_. If non of possible stores 
        /// are found, OpenIAB will use first store with public key, if present.
        /// </summary>
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
        /// <summary>
        /// Array with names of preferded stores. If none of them was discovered, OpenIAB
        /// will check other stores.
        /// </summary>
        public string[] prefferedStoreNames = new string[] { };
    }
}
namespace OnePF
{
    /// <summary>
    /// Class represents in-app product's details
    /// that store sends when OpenIAB.queryInventory() is called
    /// </summary>
    public class SkuDetails
    {
        /// <summary>
        /// Each property is read by key from the JSON text. What a missing key yields is up to
        /// JSON.ToString, not this constructor.
        /// </summary>
        public SkuDetails(string json)
        {
            var obj = new JSON(json);
            this.ItemType = obj.ToString("itemType");
            this.Sku = obj.ToString("sku");
            this.Type = obj.ToString("type");
            this.Price = obj.ToString("price");
            this.Title = obj.ToString("title");
            this.Description = obj.ToString("description");
            this.Json = obj.ToString("json");
        }

        public string ItemType { get; private set; }
        public string Sku { get; private set; }
        public string Type { get; private set; }
        public string Price { get; private set; }
        public string Title { get; private set; }
        public string Description { get; private set; }
        public string Json { get; private set; }

        public override string ToString()
        {
            // Only ItemType is printed, not Type, and the raw Json is left out.
            return String.Format("SkuDetails: type = {0}, SKU = {1}, title = {2}, price = {3}, description = {4}", this.ItemType, this.Sku, this.Title, this.Price, this.Description);
        }
    }
}
namespace OnePF
{
    public class OpenIAB_iOS
    {
        /// <summary>
        /// Store name for the iOS store.
        /// </summary>
        public static readonly string STORE = "appstore";
    }

    /// <summary>
    /// Product details returned by the iOS store
    /// </summary>
    public struct StoreKitProduct
    {
        public string localizedTitle;
        public string localizedDescription;
        public string priceSymbol;
        public string localPrice;
        public string identifier;

        /// <summary>
        /// The amount comes before the symbol, e.g. "price=0.99 $".
        /// </summary>
        public override string ToString()
        {
            return String.Format("identifier={0}, title={1}, description={2}, price={3} {4}", identifier, localizedTitle, localizedDescription, localPrice, priceSymbol);
        }
    }
}
