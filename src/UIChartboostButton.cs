/*
 * Rewarded-video button for Chartboost's default location. Start enables it when a video is cached
 * and otherwise requests caching; OnCachedVideo re-checks availability, and a click shows the
 * video. Awake destroys the whole game object.
 */
using UnityEngine;
using ChartboostSDK;

public class UIChartboostButton : MonoBehaviour {

	public UILabel lbl;
	public UISprite spr;
	public UIButton btn;

	void Awake() {
		Destroy (gameObject);
	}
	void OnDestroy () {
		Chartboost.didCacheRewardedVideo -= OnCachedVideo;
		Chartboost.didCloseRewardedVideo -= OnCachedVideo;
	}
	void Start () {
	
		SetEnable(Chartboost.hasRewardedVideo(CBLocation.Default));

		if(!Chartboost.hasRewardedVideo(CBLocation.Default))
		   Chartboost.cacheRewardedVideo(CBLocation.Default);
	}
	
	void OnCachedVideo (CBLocation location) {
		SetEnable(Chartboost.hasRewardedVideo(CBLocation.Default));
	}
	void OnClick () {
		Chartboost.showRewardedVideo(CBLocation.Default);
	}

	/// <summary>
	/// The disabled state greys both the sprite and the label.
	/// </summary>
	void SetEnable(bool _enable) {
		btn.isEnabled = _enable;
		spr.color = (_enable ? Color.white : Color.gray);
		lbl.color = (_enable ? Color.white : Color.gray);
	}
}
