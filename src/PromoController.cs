using UnityEngine;

/// <summary>
/// Cross-promotion: the object named PROMO, holding the promoted page's address. The lobby hands it
/// the promo button, which shows only while there is a page to open.
/// </summary>
public class PromoController : MonoBehaviour {
	public static PromoController _instance;
	public string promo_url = string.Empty;

	void Awake() {
		_instance = this;
	}

	public static void Init(GameObject promoButton) {
		if (_instance == null)
			new GameObject("PROMO").AddComponent<PromoController>();
		if (promoButton != null)
			promoButton.SetActiveRecursively(_instance.promo_url != string.Empty);
	}

	public void OpenPromo() {
		if (promo_url != string.Empty)
			Application.OpenURL(promo_url);
	}
}
