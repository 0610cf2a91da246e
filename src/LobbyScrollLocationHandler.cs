/*
 * Pages the lobby location panel one screen at a time, from 0 to max_screen. Buttons and swipes
 * longer than 100 units spring the panel to -dragStep * screen. _lockCollider blocks input during
 * a move; OnEndSpring releases it when the spring or a 1-second TweenValue finishes. screen and
 * is_init are static, so the page survives a scene reload, and only the first Start derives it
 * from the player's last theme.
 */
using UnityEngine;

public class LobbyScrollLocationHandler : MonoBehaviour {

	public UIButton buttonLeft;
	public UIButton buttonRight;
	public UIDraggablePanel dragPanel;
	public UIGrid gridLocations;
	public SpringPanel springPanel;
	public Vector3 dragStep;
	public BoxCollider _lockCollider;
	private static int screen = 0;
	private bool isPressed = false;
	private Vector3 position = Vector3.zero;
	
	private int  max_screen = 4;

	private static bool is_init = true;

	void Start () {
		_lockCollider.enabled = false;
		scrollToToStoreScreen();
	}
	private void scrollToToStoreScreen()
	{
		if(is_init) {
			is_init = false;
			// Four themes per page: last theme 9 gives floor(9/4f) = 2, so the panel opens at
			// -dragStep * 2.
			screen = Mathf.FloorToInt( ((int)World.player.get_last_theme())/4f);
		}
    		Vector3 pos = -dragStep * screen;
		dragPanel.mPanel.SetPanelPositionX(pos.x,-pos.x);
	
	}

	void on_button_fb() {
		
	}	

	void on_button_left() {
		int old_screen = screen;
		screen = Mathf.Clamp(screen - 1, 0, max_screen);
		
		Vector3 offset = -dragStep * screen;
		SpringPanel sp = SpringPanel.Begin(springPanel.gameObject, offset, springPanel.strength);
		sp.eventResiever = gameObject;
		sp.callWhenFinished = "OnEndSpring";

		// The lock timer starts only when the page can actually change; at page 0 the clamp keeps
		// screen in place.
		if(old_screen > 0) {
		TweenValue tv = TweenValue.Begin (gameObject, 1f, 10);
		tv.from = 0f;
		tv.eventReceiver = gameObject;
		tv.callWhenFinished = "OnEndSpring";
		_lockCollider.enabled = true;
		}
		
	}
	
	void on_button_right() {
		int old_screen = screen;
		screen = Mathf.Clamp(screen + 1, 0, max_screen);
		
		Vector3 offset = -dragStep * screen;
		SpringPanel sp = SpringPanel.Begin(springPanel.gameObject, offset, springPanel.strength);
		sp.eventResiever = gameObject;
		sp.callWhenFinished = "OnEndSpring";

		if(old_screen < max_screen) {	
		TweenValue tv = TweenValue.Begin (gameObject, 1f, 10);
		tv.from = 0f;
		tv.eventReceiver = gameObject;
		tv.callWhenFinished = "OnEndSpring";
		_lockCollider.enabled = true;
		}
	}
	private void OnPress(bool pressed) {

	// A press while no spring is running releases any lock still on.
	if(!springPanel.enabled)
		_lockCollider.enabled = false;


		if(pressed) {
			isPressed = true;
			position  = dragPanel.transform.localPosition;	
		}
		else  {
			if(isPressed) {
				isPressed = false;
				Vector3 delta = dragPanel.transform.localPosition - position;
				Vector3 ofset = springPanel.target;
				// A drag to the left (negative x) beyond 100 units goes to the next page, to the
				// right to the previous; shorter drags spring back to the current page.
				if(Mathf.Abs(delta.x) > 100) {
					if(delta.x < 0)
						on_button_right();
					else
						on_button_left(); 
				}
				else	{
					ofset = -dragStep * screen;
					SpringPanel sp = SpringPanel.Begin(springPanel.gameObject, ofset, springPanel.strength);
					sp.eventResiever = gameObject;
					sp.callWhenFinished = "OnEndSpring";	
					if(screen > 0 && screen < max_screen) {
					TweenValue tv = TweenValue.Begin (gameObject, 1f, 10);
					tv.from = 0f;
					tv.eventReceiver = gameObject;
					tv.callWhenFinished = "OnEndSpring";
					_lockCollider.enabled = true;
					}
				}
			}	
		}
	}

	void OnEndSpring () {
		_lockCollider.enabled = false;
	}
}
