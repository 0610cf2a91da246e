/*
 * Lets the player buy a boost with crystals from a panel that slides in when the button is
 * clicked. The button greys out and ignores clicks while the player's boost counter is above zero,
 * and it follows the counter through the static Player.onBoostChanged event. A click shows the
 * panel, or slides it back and destroys it if it is already up. canHidePanel is true only from the
 * end of the show tween to the end of the hide tween, so clicks during either slide do nothing.
 */
using UnityEngine;

public class SlotBoostButton : MonoBehaviour 
{
	public BoxCollider		m_collider;
	public UISprite			spriteBg;
	public UISprite			spriteIco;
	public UILabel			labelBoost;
	

	private GameObject		boost_panel;
	private bool			canHidePanel;
	
	#region unity behaviour

	void Awake()
	{
		// Subscribes to a static event; OnDestroy removes the handler so the event keeps no
		// reference to a destroyed button.
		Player.onBoostChanged += this.OnBoostCountChanged;
		
		// Only disables here; with no boost running the button keeps its scene state.
		if (World.player.get_boost_counter() > 0)
		{
			SetButtonEnable(false);
		}
	}

	private void OnBoostCountChanged()
	{
		// Disabled while a boost runs; enabled again when the counter drops back to zero.
		if (World.player.get_boost_counter() > 0)
		{
			SetButtonEnable(false);
		}
		else
		{
			SetButtonEnable(true);
		}
	}
	
	private void SetButtonEnable(bool _enable)
	{
		m_collider.enabled = _enable;
		spriteBg.spriteName = _enable ? "but_boost_on" : "but_boost_ov";
		spriteIco.color = _enable ? Color.white : Color.gray;
		labelBoost.color = _enable ? Color.white : Color.gray;
	}
	
	void OnClick()
	{
		if (World.player.get_boost_counter() > 0) return;
		
		if (boost_panel == null)
		{
			ShowPanel();
		}
		else
		{
		    HidePanel();
		}
	}
	
	#endregion
	
	/// <summary>
	/// The panel slides 570 units right, from start_position to finish_position, and back the same
	/// way.
	/// </summary>
	private Vector3		start_position  = new Vector3(-1050, 186, -5);
	private Vector3		finish_position = new Vector3(-480, 186, -5);
	
	
	private void ShowPanel()
	{
		if (canHidePanel) return;
			
		var prefab = Resources.Load("prefabs/boost_panel") as GameObject;
			
		boost_panel = Instantiate(prefab) as GameObject;
		boost_panel.transform.parent        = this.transform.parent;
		boost_panel.transform.localScale    = Vector3.one;
		boost_panel.transform.localPosition = start_position;
		
		var tween = TweenPosition.Begin(boost_panel, 0.4f, finish_position);
		tween.eventReceiver = this.gameObject;
		tween.callWhenFinished = "OnShowPanel";
	}
	
	private void OnShowPanel()
	{
	    SetEventReciever(true);
		canHidePanel = true;
	}
	
	private void SetEventReciever(bool _set)
	{
		// The panel's buttons point at this object only while the panel is fully shown, so their
		// clicks reach on_boost with the clicked button's GameObject.
		var buttons = boost_panel.GetComponentsInChildren<UIButtonMessage>();
		for (var i = 0; i < buttons.Length; i++)
		{
			buttons[i].target = _set ? gameObject : null;
		}
	}
	
	private void HidePanel()
	{
		if (!canHidePanel) return;
		var tween = TweenPosition.Begin(boost_panel, 0.4f, start_position);
		tween.eventReceiver = this.gameObject;
		tween.callWhenFinished = "OnHidePanel";
	}
	
	private void OnHidePanel()
	{
		Destroy(boost_panel);
		canHidePanel = false;
	}
	
	private void on_boost(GameObject go)
	{
		var btn = go.GetComponent<UIButtonMessage>();
		// int_parametr is both the crystal price and the new boost counter: with 5 and 10 crystals
		// the player ends with 5 crystals and a counter of 5, but with 3 crystals the gem window
		// opens instead.
		int count = btn.int_parametr;
		
		SetEventReciever(false);
		HidePanel();
		
		//Crystals
		if (World.player.get_crystals_count() < count)
		{
			ShowBuyCrystalsWindow();
		}
		else
		{
			AddBoost(count);
			
		}
	}

	private void ShowBuyCrystalsWindow()
	{
		WindowManager.show_window(EGameWindow.wnd_add_gems, null, null);
		
	}
	
	private void AddBoost(int counter)
	{
		World.player.update_crystals_count(-counter);
		World.player.set_boost_counter(counter);
	}
	
	void OnDestroy()
	{
		Player.onBoostChanged -= this.OnBoostCountChanged;
	}
}
