using System;

/// <summary>
/// The first-purchase offer window (wnd_first_pay; its buy button is UIWindow.buy_first). The offer
/// runs while the player's first-pay timer is ahead of now, the test TimerManager uses.
/// </summary>
public class Window_FirstPay : UIWindow
{
	public static bool CanShowWindow()
	{
		return World.player.get_first_pay_timer() > DateTime.Now;
	}

	/// <summary>
	/// Shows the offered pack (the one buy_first buys): its name, price and bonus, as the shop rows do.
	/// </summary>
	public override void Init(object init_vars)
	{
		base.Init(init_vars);
		Price price = GameConfData.Instance.m_priceManager.GetFirstBonusPrice();
		label1.text = price.GetProductName();
		label2.text = price.GetPriceStr();
		label3.text = price.GetPercentText();
	}

	/// <summary>
	/// Ends the offer after the first pack is bought: the player's timer expires and the TimerManager
	/// entry stops.
	/// </summary>
	public static void delete_timer()
	{
		World.player.reset_first_pay_timer();
		TimerInfo timer = TimerManager.GetTimerInfo(ETimer.first_purchase);
		if (timer != null)
			timer.enabled = false;
	}
}
