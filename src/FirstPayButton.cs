using UnityEngine;

/// <summary>
/// The slots screen's first-pay offer button (prefabs/first_pay_button): a click opens wnd_first_pay,
/// and the button goes once a purchase has ended the offer.
/// </summary>
public class FirstPayButton : MonoBehaviour
{
	void Awake()
	{
		Player.onBuyCoins += on_buy;
	}

	void on_buy()
	{
		if (!Window_FirstPay.CanShowWindow())
			Destroy(gameObject);
	}

	void OnClick()
	{
		if (!WindowManager.contais_window(EGameWindow.wnd_first_pay))
			WindowManager.show_window(EGameWindow.wnd_first_pay);
	}

	void OnDestroy()
	{
		Player.onBuyCoins -= on_buy;
	}
}
