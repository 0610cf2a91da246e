/*
 * Runs one wheel-of-fortune round. Start builds the prize table and hands it to WheelWinManager
 * for the labels. WheelGo receives the fling from FortuneWheelHandler, starts a looping spin and
 * at once picks the prize locally through WheelResult. An easing tween then stops the wheel on
 * that prize's sector, OnRotationFinish pauses, and ShowResult credits the player and opens the
 * win window. Tween callbacks named by string chain these steps. A static instance lets Replay
 * restart the round, and the static flags IsActive and wheelIsStarted expose the state to other
 * classes.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Reflection.ObfuscationAttribute(Exclude=true)]
public class GUIWheelOfFortuneHandler : MonoBehaviour {
	
	[SerializeField]
	private WheelWinManager m_WinMngr;
	
	private WheelWinExt m_ext_win;
	private Dictionary<string, object> result = new Dictionary<string, object>();
    private Dictionary<WheelWin, int> win_dic = new Dictionary<WheelWin, int>();
	private WheelWin rez = WheelWin.bonus;
	
	public Transform wheel;
	public FortuneWheelHandler wheelHandler;
	public Transform hand;
	public WindowBase window;
	private float speed;
	
	/// <summary>
	/// Shared with FortuneWheelHandler as the hold timeout, and used here as the length of the hand
	/// hint.
	/// </summary>
	public static float maxTime = 3.0f;
	private float oneWheel;
	
	public static bool IsActive = false;
	
	private WheelOfFortuneData wheelOfFortuneData;
	
	public static bool wheelIsStarted = false;
	
	static private GUIWheelOfFortuneHandler instance;
	
	private bool isReplay;
	
	/// <summary>
	/// Marks the round as a replay, so ShowResult keeps the stored purchase bonus instead of
	/// zeroing it. It then re-runs Start to roll new prize values.
	/// </summary>
	public static void Replay() {
        if(instance != null) {
			instance.isReplay = true;
			instance.wheelHandler._BoxCollider.enabled = true;
			instance.ShowHand(true);
			instance.Start();
		}
	}

    private int wheel_purchase_bonus;
    void Start()
    {
		// wheelOfFortuneData is created in Awake, so it is non-null here. This enables the wheel
		// collider and starts the hand timer.
		OnGetWheelData(wheelOfFortuneData, null);
        // Recreated on each call so a replayed Start does not Add duplicate keys.
        win_dic = new Dictionary<WheelWin,int>();
        win_dic.Add(WheelWin.bonus, 30);
        win_dic.Add(WheelWin.wild, 30);
        win_dic.Add(WheelWin.scatter, 30);
        
		win_dic.Add(WheelWin.crystals, 10);
		
		// 70% chance of a discount worth 50, 100 or 150, because the integer upper bound of
		// Random.Range is exclusive. Otherwise the box is an extra pack worth 10.
		m_ext_win = Random.Range(0, 100) < 70 ? WheelWinExt.discount : WheelWinExt.extra_pack;
		int magic_box_val = 10;
		if(m_ext_win == WheelWinExt.discount)
			magic_box_val = Random.Range(1, 4) * 50;
		win_dic.Add(WheelWin.magic_box, magic_box_val);
		
		float bonus_val = World.player.get_bonus_coins();
		// Values 0, 1 and 2 are equally likely and give half, equal or double the bonus coins. For
		// example, 1000 coins becomes 500, 1000 or 2000, truncated to int.
		int treasury_ext = Random.Range(0, 3);
		float treasury_val = 1.0f;
		if(treasury_ext == 0)
			treasury_val = 0.5f;
		if(treasury_ext == 2)
			treasury_val = 2.0f;
		
		win_dic.Add(WheelWin.treasury, (int)(bonus_val * treasury_val));
		
		m_WinMngr.Init(win_dic, m_ext_win);
    }
	
	void Awake(){
		instance = this;
		wheelIsStarted = false;
		IsActive = true;
		wheelOfFortuneData = new WheelOfFortuneData();
	}
	
	void OnDestroy() {
		IsActive = false;
		wheelIsStarted = false;
	}
	
	internal void ShowHand(bool _show) {
		if (hand != null) {
			hand.gameObject.SetActiveRecursively(_show);
		}
	}
	
	private void OnGetWheelData(object sender, System.EventArgs e) {
		// Unity's overloaded equality makes a destroyed handler compare equal to null, so late
		// calls stop here.
		if (this == null) return;
		if (sender == null) return;
		
		wheelOfFortuneData = (WheelOfFortuneData)sender;
		wheelHandler._BoxCollider.enabled = true;
		// Once this runs for maxTime, OnEndHandTimer fades out the hand hint.
		TweenValue _value = TweenValue.Begin(hand.gameObject, maxTime, 2.0f);
			_value.eventReceiver = gameObject;
			_value.callWhenFinished = "OnEndHandTimer";
	}
	
	[System.Reflection.ObfuscationAttribute(Exclude=true)]
	private void OnEndHandTimer() 
	{
		UITexture[] _t = hand.GetComponentsInChildren<UITexture>(true);
		for (int i = 0; i < _t.Length; i ++) 
		{
			TweenColor tc = TweenColor.Begin(_t[i].gameObject, 1.0f, new Color(1.0f, 1.0f, 1.0f, 0.0f));
			// Only the first texture's fade reports back, so DestroyHand is requested once. With
			// no textures the hand is never destroyed.
			if (i == 0) {
				tc.eventReceiver = gameObject;
				tc.callWhenFinished = "DestroyHand";
			}
		}
	}
	
	[System.Reflection.ObfuscationAttribute(Exclude=true)]
	private void DestroyHand () 
	{
		Destroy(hand.gameObject);
	}
	
	private bool leftRotate = true;
	internal void WheelGo (float angle, float time, bool _leftRotate) {
		wheelIsStarted = true;
		leftRotate = _leftRotate;
		// A rightward drag mirrors the angle from 360; for example, z = 300 becomes 60. It is then
		// raised to at least 16 degrees so that a tiny drag still spins.
		if (!leftRotate) {
			angle = 360.0f - angle;
		}
		if (angle < 16) {
			angle = 16;
		}
		// speed is in degrees per second. For example, 90 degrees over 0.5 s gives 180 deg/s, and
		// oneWheel is 2 s per full turn.
		speed = angle / time;

		oneWheel = 360.0f / speed;
		
		// A linear looping tween from -angle to -360-angle keeps turning one full circle per
		// oneWheel.
		TweenValue _tween = TweenValue.Begin(gameObject, oneWheel, -360.0f - angle);
			_tween.from = -angle;
			_tween.method = UITweener.Method.Linear;
			_tween.style = UITweener.Style.Loop;
			_tween.target = transform;
			_tween.eventReceiver = gameObject;
		
		WheelResult();
	}
	
	/// <summary>
	/// Maps 0 to 99 in buckets of 16: crystals, treasury, bonus, wild and scatter get 16% each.
	/// Values 80 to 99 fall through to magic_box, which gets 20%.
	/// </summary>
	private WheelWin GetWinByChance (int val) {
		WheelWin _res = WheelWin.magic_box;
		if (val < 16) { //WIN CRYSTALS
			_res = WheelWin.crystals;
		} else if (val < 32) { //WIN TREASURY
			_res = WheelWin.treasury;
		} else if (val < 48) { //WIN BONUS
			_res = WheelWin.bonus;
		} else if (val < 64) { //WIN WILD
			_res = WheelWin.wild;
		} else if (val < 80) {
			_res = WheelWin.scatter;
		}
		
		return _res;
	}
	
	private void WheelResult (){
		Dictionary<string, object> res = new Dictionary<string, object>();
		
		// The prize is wrapped under "key" in the shape that OnGetWheelResult reads.
		int rez = (int)GetWinByChance(Random.Range(0, 100));
		
		res.Add("key", rez);
		
		OnGetWheelResult(res, null);
	}
    
	private void OnGetWheelResult(object sender, System.EventArgs e){
		
		if (this == null) return;
		if (sender == null) return;
		if (!(sender is Dictionary<string, object>)) return;
		result = (Dictionary<string, object>)sender;
		if (result.ContainsKey("key")) {
			rez = (WheelWin)(int)result["key"];
		}
			
		if(leftRotate){
			float fix = 360.0f - wheel.transform.localEulerAngles.z;
			// Whole turns at the current speed, plus 60 degrees per enum value, pick one of six
			// sectors. For example, speed 400 and value 2 give 360 + 120 = 480. The duration
			// covers fix, one more turn and total at the same speed, and EaseOut slows the wheel
			// to a stop.
			float total = (360*Mathf.FloorToInt(speed/360.0f)+(int)rez*60);
			oneWheel = ((360.0f + fix + total)/speed);
			
			TweenValue _tween = TweenValue.Begin(gameObject, oneWheel, -total);
				_tween.from = fix;
				_tween.style = UITweener.Style.Once;
				_tween.method = UITweener.Method.EaseOut;
				_tween.target = transform;
				_tween.eventReceiver = gameObject;
				_tween.callWhenFinished = "OnRotationFinish";
		}else{
			// The rightward branch folds the current angle and the extra turns into the start
			// value, and eases toward rez*60.
			float fix =360+360*Mathf.FloorToInt(speed/360.0f)+ wheel.transform.localEulerAngles.z;
			float total = (int)rez*60;
			oneWheel = ((fix+total)/speed);
			
			TweenValue _tween = TweenValue.Begin(gameObject, oneWheel, total);
				_tween.from = fix;
				_tween.style = UITweener.Style.Once;
				_tween.method = UITweener.Method.EaseOut;
				_tween.target = transform;
				_tween.eventReceiver = gameObject;
				_tween.callWhenFinished = "OnRotationFinish";
		}
		
	}
	
    void OnGoClick(){
    }
    
	[System.Reflection.ObfuscationAttribute(Exclude=true)]
	private void SetValue(float val) {
		// Leftward spins negate the value so the wheel turns the other way.
		wheel.localEulerAngles = new Vector3(0, 0, leftRotate ? -val: val);
	}
	
	[System.Reflection.ObfuscationAttribute(Exclude=true)]
	private void OnRotationFinish () {

		// A tween with no target acts as a 0.8 s pause before ShowResult.
		TweenValue _tween = TweenValue.Begin(gameObject, 0.8f, 10.0f);
			_tween.target = null;
			_tween.eventReceiver = gameObject;
			_tween.callWhenFinished = "ShowResult";
	}
	
	[System.Reflection.ObfuscationAttribute(Exclude=true)]
	private void ShowResult		() {
		
		bool isJackpotWin = true;
		if(result.ContainsKey("result"))
		{
			if( result["result"] is bool)
				isJackpotWin = ((bool)result["result"]);
		}
		if(World.debug)
			Debug.Log("RESULT = " + rez);
		
		Dictionary<string, string> data = new Dictionary<string, string>();
		// win_dic holds all six values that GetWinByChance can return, so this lookup finds rez.
		int val = win_dic[rez];
		// Outside a replay, the pending purchase bonus is cleared first, so only a discount won on
		// this spin remains.
		if(!isReplay)
		{
			World.player.set_wheel_purchase_bonus(0);
		}
        switch (rez) {
			case WheelWin.bonus:
				data.Add("anim", "bonus");
				World.player.update_extra_bonus_count(val);
				data.Add("text", "+ " + val.ToString());
				break;
			case WheelWin.crystals:
				data.Add("texture", "wheel_crystal");
				data.Add("text", "+ " + val.ToString());
				World.player.update_crystals_count(val);
				break;
			case WheelWin.magic_box:
				data.Add("texture", "wheel_gift");
				data.Add("text", WheelWinManager.GetWinText(val.ToString(), m_ext_win));
				switch(m_ext_win)
				{
					case WheelWinExt.discount:
					World.player.set_wheel_purchase_bonus(val);
					// Kept so that OnClose can apply it again after the window closes.
					wheel_purchase_bonus = val;
					break;
					case WheelWinExt.extra_pack:
					World.player.update_extra_scatter_count(val);
					World.player.update_extra_bonus_count(val);
					World.player.update_extra_wild_count(val);
					break;
				}
				break;
			case WheelWin.scatter:
				data.Add("anim", "scatter");
				data.Add("text", "+ " + val.ToString());
				World.player.update_extra_scatter_count(val);
				break;
			case WheelWin.treasury:
				data.Add("texture", "wheel_gold");
				data.Add("text", "+ " + val.ToString() + " " + Localization.instance.Get("lbl_coins"));
				World.player.update_monets(val);
				break;
			case WheelWin.wild:
				data.Add("anim", "wild");
				data.Add("text", "+ " + val.ToString());
				World.player.update_extra_wild_count(val);
				break;
		}
		WindowManager.show_modal_window(EGameWindow.wnd_win_wheel_fortune, data, OnClose);
	}
	
	private void OnClose(WindowData sender) {
		// returnParametrs is cast straight to bool. Only true applies the bonus again and hides
		// the wheel window.
		if ((bool)sender.returnParametrs) {
			World.player.set_wheel_purchase_bonus(wheel_purchase_bonus);
			window.hide();
		}
	}
}
