/*
 * Map screen where the player picks a theme from SlotMapPoint markers. Init with true plays an
 * airplane flight to the newest theme and then loads the slots screen; otherwise the map opens
 * centred on the current theme. Choosing another point sets the theme and adds a handler that
 * removes itself and loads slots when the theme changes. The static instance, set in InitMap, lets
 * SetActivePoint work from static calls.
 */
using UnityEngine;
using System.Reflection;
using System;

public class ScreenMap : ScreenBase 
{
	public UITexture map_bg;
	public UIDragObject map_object;
	public SlotMapPoint[] points;
	
	public BezierLine line;
	public UIBezierLineSprite line_sprite;

	static ScreenMap instance;
	Transform map_transform;

	public AirPlaneController airplane;

	public BoxCollider lockCollider;
	private bool show_airplane = false;

	public override EScreen GetScreenType() { return EScreen.map_screen; }
	
	public override void Start()
	{
		base.Start();
	}
		
	void on_button_lobby() 
	{
		ScreenManager.load_screen(EScreen.lobby);
	}

	public override void Init(object init_params)
	{
		// Only a boxed true starts the flight; null, false or any other type opens the map
		// normally.
		if (init_params!=null && init_params is bool && (bool)init_params)
		{
			World.player.reset_flag_open_theme();
			show_airplane = true;
		}

		InitMap();
	}
	
	private void InitMap()
	{
		instance = this;
		map_transform = map_bg.transform;
		
		map_object.target.localScale = new Vector3(1.3f,1.3f,1);
			
		// Themes are 1-based while the points array is 0-based, hence the -1.
		InitPoints((int)World.player.get_last_theme()-1);
		SetActivePoint(points[(int)ThemeManager.CurrentTheme-1], true);
		SetMapStartPosition();
		
		
		if (show_airplane)
		{
			SoundManager.PlayBackgroundMusic();
			SoundManager.StopBgMusic();
			
			lockCollider.enabled = true;

			// This is one below the newest point's array index, so a last theme of 3 gives 1.
			int fromIndex = (int)World.player.get_last_theme() - 2;
			airplane.StartFly(line_sprite, line, fromIndex, fromIndex, on_finish_fly);
		}
		else
		{
			SoundManager.PlayBackgroundMusic();
			airplane.gameObject.active = false;
			lockCollider.enabled = false;
		}
	}
	
	void SetMapStartPosition()
	{
		Vector3 pos_to_center = points[(int)ThemeManager.CurrentTheme-1].transform.localPosition;
		// The map is moved opposite the point's offset to centre it, clamped to ±400 on x and ±220
		// on y; a point at x=500 gives -400.
		pos_to_center.x = Mathf.Clamp(-pos_to_center.x,-400,400);
		pos_to_center.y = Mathf.Clamp(-pos_to_center.y,-220,220);
		
		map_object.target.transform.localPosition = new Vector3(pos_to_center.x, pos_to_center.y, map_object.target.transform.localPosition.z);			
	}

	[Obfuscation(Exclude = true)]
	void on_finish_fly()
	{
		SoundManager.StopFX("airplane");
		SoundManager.PlayFX("sfx_alchemy_game_over");

		// The handler is added before set_theme so that a change raised during that call still
		// reaches it.
		ThemeManager.onThemeChanged += this.on_theme_is_loaded_fly;
		ThemeManager.set_theme(World.player.get_last_theme());
		SetActivePoint(points[(int)ThemeManager.CurrentTheme-1], true);
	}
	
	private void InitPoints(int last_opened_theme)
	{
		for (int i=0;i<instance.points.Length;i++)
		{			
			points[i].Init(i > last_opened_theme, i==0);

			// Segments below the last opened theme are filled, one fewer during the flight: a last
			// theme of 3 (index 2) fills segments 0 and 1, or only 0 with the airplane.
			if ((i < last_opened_theme-((show_airplane) ? 1 : 0)) && !points[i].IsLocked())
			{
				line_sprite.FillSegment(line, i);
			}
		}		
	}
	
	[Obfuscation(Exclude = true)]
	void on_lobby() 
	{
		ScreenManager.load_screen(EScreen.lobby);
	}
		
	void on_theme_is_loaded(object sender, System.EventArgs e)
	{
		ThemeManager.onThemeChanged -= this.on_theme_is_loaded;
		
		ScreenManager.load_screen(EScreen.slots);
	}

	void on_theme_is_loaded_fly(object sender, System.EventArgs e)
	{
		ThemeManager.onThemeChanged -= this.on_theme_is_loaded_fly;
		
		ScreenManager.load_screen(EScreen.slots, true, false);
	}
	

	public static void SetActivePoint(SlotMapPoint point)
	{
		SetActivePoint(point, false);
	}

	public static void SetActivePoint(SlotMapPoint point, bool forse)
	{
		if (instance == null)
			return;

		// Choosing the already selected point without forcing skips the theme change and loads
		// slots at once.
		if (point.IsSelected() && !forse)
		{
			instance.on_theme_is_loaded(null, null);
			return;
		}

		for(int i=0;i<instance.points.Length;i++)
		{
			if (!instance.points[i].IsLocked())
				instance.points[i].Init(false, i == (int)point.theme-1);
		}

		// A forced call only refreshes the markers; otherwise input is locked and both the
		// player's theme and ThemeManager are switched.
		if (!forse)
		{
			instance.lockCollider.enabled = true;

			ThemeManager.onThemeChanged += instance.on_theme_is_loaded;
			World.player.set_current_theme(point.theme);
			ThemeManager.set_theme(point.theme);
		}
	}
	
	public override void OnBack()
	{
		// Back is ignored while the airplane flight is in progress.
		if (show_airplane) return;

		ScreenManager.load_screen(EScreen.lobby);
	}

}
