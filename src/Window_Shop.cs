using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop windows (wnd_add_found_new, wnd_add_gems, wnd_extra_pack): a row per pack of their price
/// types, cloned from item and named after its sku, shows the pack's name, price and bonus; a row's
/// click buys it through the store, and PriceManager closes the window once the purchase is made.
/// </summary>
public class Window_Shop : UIWindow
{
	public Price.EPriceType[] price_types;
	public GameObject item;
	public float item_step = -70;

	public override void Init(object init_vars)
	{
		base.Init(init_vars);
		int row = 0;
		foreach (Price.EPriceType type in price_types)
		{
			foreach (KeyValuePair<string, Price> pack in GameConfData.Instance.m_priceManager.GetPriceByType(type))
				add_item(pack.Key, pack.Value, row++);
		}
		item.SetActiveRecursively(false);
	}

	void add_item(string sku, Price price, int row)
	{
		GameObject go = (GameObject)Instantiate(item);
		go.name = sku;
		go.transform.parent = item.transform.parent;
		go.transform.localPosition = item.transform.localPosition + new Vector3(0, item_step * row, 0);
		go.transform.localScale = Vector3.one;
		set_label(go, "label_name", price.GetProductName());
		set_label(go, "label_price", price.GetPriceStr());
		// A pack without any bonus shows no percent.
		set_label(go, "label_percent", price.GetPercent(true) > 0 ? price.GetPercentText() : string.Empty);
	}

	static void set_label(GameObject go, string name, string text)
	{
		Transform label = go.transform.Find(name);
		if (label != null)
			label.GetComponent<UILabel>().text = text;
	}

	private void on_buy(GameObject go)
	{
		OpenIABSlots.purchaseProduct(go.name);
	}
}
