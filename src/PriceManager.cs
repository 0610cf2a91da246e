/*
 * Holds the in-app catalogue as a dictionary from SKU string to Price. Each entry is built once in
 * the constructor with a dollar cost, a costru value, an amount, an optional bonus percentage and
 * a type. Callers filter the catalogue by type, look up the first-payment offer or a cost, and run
 * a purchase with BuyProccess. That method applies the pack through Price.Process and then closes
 * any open shop-related window.
 */
using UnityEngine;
using System.Collections.Generic;

public class PriceManager {

	public Dictionary<string, Price> price;
	public string sufix;
	public bool editorInited;

	public PriceManager()
	{
		// Keys must be unique, because Dictionary.Add throws on a repeated key. Only some entries
		// set name; the others keep the Price default.
		Dictionary<string, Price> buysPrice = new Dictionary<string, Price>();

		// The only first_pay entry, which GetFirstBonusPrice returns.
		buysPrice.Add("money_2_first", new Price { name = "money_2_first", cost = 1.99f, costru = 80, count = 10000, bonus_percent = 150, price_type = Price.EPriceType.first_pay });
        buysPrice.Add("money_2", new Price { cost = 1.99f, costru = 80, count = 10000, price_type = Price.EPriceType.coins });		

		
        buysPrice.Add("money_5", new Price { cost = 4.99f, costru = 200, count = 25000, price_type = Price.EPriceType.coins });
        buysPrice.Add("money_8", new Price { cost = 7.99f, costru =320, count = 40000, bonus_percent = 25, price_type = Price.EPriceType.coins });
        buysPrice.Add("money_15", new Price { cost = 14.99f, costru =600, count = 75000, bonus_percent = 50, price_type = Price.EPriceType.coins, isMostPopular = true });
        buysPrice.Add("money_25", new Price { cost = 24.99f, costru =1000, count = 125000, bonus_percent = 100, price_type = Price.EPriceType.coins });
        buysPrice.Add("money_50", new Price { cost = 49.99f, costru =2000, count = 250000, bonus_percent = 150, price_type = Price.EPriceType.coins });
        buysPrice.Add("money_100", new Price { cost = 99.99f, costru =4000, count = 500000, bonus_percent = 500, price_type = Price.EPriceType.coins, isBestValue = true });
		

        buysPrice.Add("gems_3", new Price { cost = 2.99f, costru =120, count = 30, price_type = Price.EPriceType.gems });
        buysPrice.Add("gems_5", new Price { cost = 4.99f, costru =200, count = 50, bonus_percent = 28, price_type = Price.EPriceType.gems });
        buysPrice.Add("gems_10", new Price { cost = 9.99f, costru = 400, count = 100, bonus_percent = 60, price_type = Price.EPriceType.gems });
        buysPrice.Add("gems_20", new Price { cost = 19.99f, costru =800 , count = 200, bonus_percent = 100, price_type = Price.EPriceType.gems, isMostPopular = true });
        buysPrice.Add("gems_50", new Price { cost = 49.99f, costru =2000 , count = 500, bonus_percent = 120, price_type = Price.EPriceType.gems });
        buysPrice.Add("gems_100", new Price { cost = 99.99f, costru =4000 , count = 1000, bonus_percent = 200, price_type = Price.EPriceType.gems, isBestValue = true });


        buysPrice.Add("bonus", new Price { name = "bonus", costru = 120, cost = 2.99f, count = 100, price_type = Price.EPriceType.extra });
        buysPrice.Add("wild", new Price { name = "wild", costru = 120, cost = 2.99f, count = 100, price_type = Price.EPriceType.extra });
        buysPrice.Add("scatter", new Price { name = "scatter", costru = 120, cost = 2.99f, count = 100, price_type = Price.EPriceType.extra });
		buysPrice.Add("extra_pack", new Price { name = "extra_pack", costru =240 , cost = 5.99f, count = 100, price_type = Price.EPriceType.extra_pack });
		

		price = buysPrice;
		// Currency symbol shown next to costs.
		sufix = "$";

	}

	public Dictionary<string, Price> GetPriceByType(Price.EPriceType price_type)
	{		
		// Returns a new dictionary that is empty when no entry matches. The Price objects in it
		// are the same instances as in the catalogue.
		Dictionary<string, Price> result = new Dictionary<string, Price>();

		foreach(KeyValuePair<string, Price> keyPair in price)
		{
			if (keyPair.Value.price_type == price_type)
			{

				result.Add(keyPair.Key, keyPair.Value);
			}
		}

		return result;
	}

	public Price GetFirstBonusPrice()
	{

		// Returns the first first_pay entry in enumeration order, or null if there is none; in
		// this catalogue that is "money_2_first".
		foreach (KeyValuePair<string, Price> keyPair in price)
		{
			if (keyPair.Value.price_type == Price.EPriceType.first_pay)
			{
				return keyPair.Value;
			}
		}

		return null;
	}

	public bool BuyProccess(string pack_name)
	{
		bool isbuy = false;
		// An unknown pack name returns false with no side effects. For a known one, Process is
		// applied and then the current window is hidden if it is one of the eight shop, add-funds,
		// extra-pack, first-pay or add-gems windows, so the purchase dialog closes after buying.
		if (price.ContainsKey(pack_name)) 
        { 
			price[pack_name].Process();
			isbuy = true;
		}

		if (isbuy)
		{
			if(WindowManager.current_window != null)
			{
				if(WindowManager.current_window.window_name == EGameWindow.wnd_add_found ||
                    WindowManager.current_window.window_name == EGameWindow.wnd_add_found_ios ||
                    WindowManager.current_window.window_name == EGameWindow.wnd_add_found_wp8_new ||
                   WindowManager.current_window.window_name == EGameWindow.wnd_extra_pack ||
                   WindowManager.current_window.window_name == EGameWindow.wnd_shop ||
                    WindowManager.current_window.window_name == EGameWindow.wnd_shop_wp8 ||
				   WindowManager.current_window.window_name == EGameWindow.wnd_first_pay ||
                   WindowManager.current_window.window_name == EGameWindow.wnd_add_gems)
				{
					WindowManager.current_window.hide();
				}
			}

	            // The modal window is checked separately, so both it and the current window can be
	            // hidden in one call.
	            if (WindowManager.modal_window != null)
	            {
	                if (WindowManager.modal_window.window_name == EGameWindow.wnd_add_found ||
	                    WindowManager.modal_window.window_name == EGameWindow.wnd_add_found_ios ||
	                    WindowManager.modal_window.window_name == EGameWindow.wnd_add_found_wp8_new ||
	                    WindowManager.modal_window.window_name == EGameWindow.wnd_extra_pack ||
	                   WindowManager.modal_window.window_name == EGameWindow.wnd_shop ||
	                    WindowManager.modal_window.window_name == EGameWindow.wnd_shop_wp8 ||
	                    WindowManager.modal_window.window_name == EGameWindow.wnd_first_pay ||
	                    WindowManager.modal_window.window_name == EGameWindow.wnd_add_gems)
	                {
	                    WindowManager.modal_window.hide();
	                }
	            }
		}

		return isbuy;
	}

	public float GetCostBySku(string sku)
	{
		// Unknown SKUs report 0.99 rather than failing.
		float cost = 0.99f;

		if(price.ContainsKey(sku))
		{
			return price[sku].cost;
		}

		return cost;
	}
}
