/*
 * Describes one purchasable store offer and applies it to the player once it is bought. Process
 * chooses the reward by price_type. GetTotal and the percent helpers add the offer's own
 * bonus_percent and, when asked, the player's wheel purchase bonus. GetPriceStr and GetProductName
 * build the display text. Each call reads World.player at that moment, so a shown total can differ
 * from the granted one if the wheel bonus changes in between.
 */
using UnityEngine;
using System;

[Serializable]
public class Price
{
    public EPriceType price_type;
    public string name = string.Empty;
    public int count;
    public int bonus_percent;
    public float cost;
    public float costru;
    public bool isBestValue;
    public bool isMostPopular;

    /// <summary>
    /// Grants the reward that matches price_type. invalid does nothing. For extra, name must equal
    /// one of the three strings exactly, or nothing is granted.
    /// </summary>
    public void Process()
    {
        switch (price_type)
        {
            case EPriceType.coins:
                World.player.update_monets(GetTotal());
                break;
            case EPriceType.first_pay:
                Window_FirstPay.delete_timer();
                // Unlike coins, this adds only bonus_percent and not the wheel purchase bonus.
                World.player.update_monets(GetTotal(false));
                break;
            case EPriceType.gems:
                World.player.update_crystals_count(GetTotal());
                break;
            case EPriceType.extra:
                if (name == "bonus")
                    World.player.update_extra_bonus_count(count);
                if (name == "wild")
                    World.player.update_extra_wild_count(count);
                if (name == "scatter")
                    World.player.update_extra_scatter_count(count);
                break;
            case EPriceType.extra_pack:
                // A pack grants the same count to all three extras.
                World.player.update_extra_bonus_count(count);
                World.player.update_extra_wild_count(count);
                World.player.update_extra_scatter_count(count);
                break;
        }
    }

    public int GetTotal()
    {
        return GetTotal(true);
    }

    /// <summary>
    /// The bonus is a percentage of count, truncated toward zero. With count 1000, bonus_percent 10
    /// and a wheel bonus of 5, the result is 1000 + 150 = 1150. With count 33 at 10 percent, the
    /// result is 33 + 3 = 36.
    /// </summary>
    public int GetTotal(bool with_others_bonuses)
    {
        int bonus = bonus_percent + (with_others_bonuses ? World.player.get_wheel_purchase_bonus() : 0);
        return count + (int)(count / 100.0f * bonus);
    }

    public int GetPercent(bool with_others_bonuses)
    {
        return (bonus_percent + (with_others_bonuses ? World.player.get_wheel_purchase_bonus() : 0));
    }

    public string GetPercentText()
    {
        return GetPercentText(true);
    }

    public string GetPercentText(bool with_others_bonuses)
    {
        int bonus = bonus_percent + (with_others_bonuses ? World.player.get_wheel_purchase_bonus() : 0);
        return "+" + bonus.ToString() + "%";
    }

    /// <summary>
    /// With use_ok_mobile, costru is shown after a fixed character built from a code point.
    /// Otherwise the price manager's sufix comes before cost. The format drops trailing zeros, so
    /// 5.0 shows as 5 and 4.50 as 4.5.
    /// </summary>
    public string GetPriceStr()
    {
        if (World.instance.use_ok_mobile)
            return char.ConvertFromUtf32(8381) + " " + string.Format("{0:0.##}", costru);
        else
            return GameConfData.Instance.m_priceManager.sufix + String.Format("{0:0.##}", cost);
    }

    public string GetProductName()
    {
        switch (price_type)
        {
            case EPriceType.coins:
                return GetTotal() + " Coins";
            case EPriceType.gems:
                return GetTotal() + " Gems";
            case EPriceType.extra_pack:
                return "100 bonus, 100 wild, 100 scatter";
            case EPriceType.first_pay:
                return "25.000 Coins";
            case EPriceType.extra:
                return "100 " + name;
        }
        return string.Empty;
    }

    public enum EPriceType
    {
        invalid,
        coins,
        gems,
        extra,
        extra_pack,
        first_pay
    }
}
