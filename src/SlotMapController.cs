/*
 * Drives the theme map: it marks which points are open, fills the route segments between them,
 * centres the view on the current theme and starts a theme when a point is chosen. A static
 * instance set in Awake lets points call SetActivePoint, and choosing a new point locks input,
 * sets the theme and loads the slots screen once ThemeManager reports the change. When
 * InitScreenParametr(true) has set show_airplane, Start plays the airplane flight to the newest
 * theme instead, and the flight's end switches to that theme and loads the slots screen.
 */
using UnityEngine;

[System.Reflection.ObfuscationAttribute(Exclude=true)]
public class SlotMapController : MonoBehaviour 
{
	public UITexture			map_bg;
	public UIDragObject 		map_object;
	public SlotMapPoint[]		points;
	public BezierLine			line;
	
	public UIBezierLineSprite 	line_sprite;
	
	private static				SlotMapController instance;
	private Transform			map_transform;
	
	public AirPlaneController	airplane;
	public BoxCollider  		lockCollider;
	
	
	private bool				show_airplane;
	
	#region unity behaviour
	
	void Awake()
	{
		instance = this;
	}
	
	void Start()
	{
		map_transform = map_bg.transform;
		map_object.target.localScale = new Vector3(1.3f, 1.3f, 1.0f);
		
		InitPoints((int)World.player.get_last_theme() - 1);
		SetActivePoint(points[(int)ThemeManager.CurrentTheme - 1], true);
		SetMapStartPosition();
		
		if (show_airplane)
		{
		   	SoundManager.StopBgMusic();
		   	
			lockCollider.enabled = true;
			
			// Index of the segment leading to the newest point, the one InitPoints leaves unfilled
			// when show_airplane is set.
			int lastIndex = ((int)World.player.get_last_theme()) - 2;
		  	airplane.StartFly(line_sprite, line, lastIndex, lastIndex, on_finish_fly);
		
		}
		else
		{
			SoundManager.PlayBackgroundMusic();
			
		  	airplane.gameObject.active = false;
			lockCollider.enabled = false;
		}
	}
	
	private void SetMapStartPosition()
	{
		// Negates the point's position so the point lands in the centre, then clamps: a point at
		// (600, -100) gives (-400, 100).
		Vector3 v = points[(int)ThemeManager.CurrentTheme - 1].transform.localPosition;
		
		v.x = Mathf.Clamp(-v.x, -400, 400);
		v.y = Mathf.Clamp(-v.y, -220, 220);
		
		map_object.target.transform.localPosition = new Vector3(v.x, v.y, map_object.target.transform.localPosition.z);
	}
	
	#endregion

	#region private methods
	
	[System.Reflection.ObfuscationAttribute(Exclude=true)]
	void on_finish_fly()
	{
		SoundManager.StopFX("airplane");
		SoundManager.PlayFX("sfx_alchemy_game_over");
		
		// Subscribed before set_theme so the change event is not missed; the handler removes
		// itself.
		ThemeManager.onThemeChanged += on_theme_is_loaded_fly;
		ThemeManager.set_theme(World.player.get_last_theme());
		
		SetActivePoint(points[(int)ThemeManager.CurrentTheme - 1], true);
	}
	
	
	
	[System.Reflection.ObfuscationAttribute(Exclude=true)]
	void InitScreenParametr(object parametr)
	{
		if (parametr is bool && (bool)parametr)
		{
			World.player.reset_flag_open_theme();
			show_airplane = true;
		}	
	}
	
	private void InitPoints(int last_opened_theme)
	{
		for (int i = 0; i < instance.points.Length; ++i)
		{
			points[i].Init(i > last_opened_theme, i == 0);
			
			// Theme n sits at points[n-1]. With last theme 4, last_opened_theme is 3: points 0 to
			// 3 are open and segments 0, 1 and 2 fill, or only 0 and 1 during a flight.
			if (i < last_opened_theme - (show_airplane ? 1 : 0) && !points[i].IsLocked())
			{
				line_sprite.FillSegment(line, i);
			}
		}		
	}
	
	[System.Reflection.ObfuscationAttribute(Exclude=true)]
    private void on_lobby()
    {
        ScreenManager.load_screen(EScreen.lobby);
    }

    [System.Reflection.ObfuscationAttribute(Exclude=true)]
    private void on_back()
    {
        if (show_airplane) return;

        ScreenManager.load_screen(EScreen.lobby);
    }
	
    private void on_theme_is_loaded(object sender, System.EventArgs e)
    {
        ThemeManager.onThemeChanged -= on_theme_is_loaded;
		ScreenManager.load_screen(EScreen.slots);

    }
	
    private void on_theme_is_loaded_fly(object sender, System.EventArgs e)
    {
        ThemeManager.onThemeChanged -= on_theme_is_loaded_fly;
		ScreenManager.load_screen(EScreen.slots, true, false);

    }
	
	#endregion
	
	#region public methods
	public static void SetActivePoint(SlotMapPoint point)
	{
		SetActivePoint(point, false);
	}
	
	public static void SetActivePoint(SlotMapPoint point, bool forse)
	{
		if(instance == null) return;
		
		// Clicking the already selected point loads the slots screen at once; removing the
		// unattached handler in on_theme_is_loaded is a no-op in C#.
		if(point.IsSelected() && forse == false)
		{
			  instance.on_theme_is_loaded(null, null);
			  return;
		}
		
		for (int i = 0; i < instance.points.Length; ++i)
		{
			if (!instance.points[i].IsLocked())
			{
				instance.points[i].Init(false, i == (int)point.theme - 1);
			}
		}
		
		// A forced call only moves the selection marker.
		if (!forse)
		{
			instance.lockCollider.enabled = true;
			
			ThemeManager.onThemeChanged += instance.on_theme_is_loaded;
			
			World.player.set_current_theme(point.theme);
	        ThemeManager.set_theme(point.theme);
		}

    }
	
	#endregion
}
