/*
 * Generic popup window: init fills optional labels, sprite, texture and sprite animation from a
 * string dictionary, show and hide play a sound and a scale tween, and button handlers hide the
 * window and then switch screens, spend crystals or start purchases. Closing goes from hide to the
 * tween's callback on_hide_finish, which destroys the window's parent object. OnDestroy then
 * passes window_data to on_close_window. Init routes the base window's data and close method into
 * that path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;

[Obfuscation (Exclude = true, ApplyToMembers = true)]
public class UIWindow : WindowBase 
{
	public bool custom_sound_open = false;
	public bool custom_sound_close = false;
    public string sound_name_open = string.Empty;
    public string sound_name_close = string.Empty;
    public Action<WindowData> on_close_window = null;

	// this example for currenct impl //
	public UILabel label1;
	public UILabel label2;
	public UILabel label3;
	public UISprite sprite1;
	public UITexture texture1;
	public UISpriteAnimation sprite_anim;
	public UIAtlas[] m_Atlases;
	
	private WindowData window_data;

	public void init(object init_params, Action<WindowData> on_close_window, WindowData window_data)
	{
		Dictionary<string, string> args = null;		
		this.on_close_window = on_close_window;
		this.window_data = window_data;
		// Anything other than a Dictionary<string, string> is treated as no arguments.
		if (init_params != null && init_params is Dictionary<string, string>)
		{
			args = (Dictionary<string, string>)init_params;
		}
		
		// The callback and window data are already stored, so a window without arguments still
		// reports its closing.
		if (args == null)
            return;
		// Each key is applied only when its field is assigned, so a window lacking that label
		// ignores the key.
		if (args.ContainsKey("label1") && label1 != null)
			label1.text = args["label1"];
		if (args.ContainsKey("label2") && label2 != null)
			label2.text = args["label2"];
		if (args.ContainsKey("label3") && label3 != null)
			label3.text = args["label3"];
		if (args.ContainsKey("sprite1") && sprite1 != null)
		{
			sprite1.spriteName = args["sprite1"];
			sprite1.MakePixelPerfect();
		}
		if (args.ContainsKey("location"))
		{
			// Parsed with int.Parse, so a non-numeric value throws FormatException and the keys
			// after it are not applied.
			location_id = int.Parse(args["location"]);
		}
		
		if (args.ContainsKey("texture1") && texture1 != null)
		{
			SlotTextureLoader loader = texture1.GetComponent<SlotTextureLoader>();
			
			// The name is stored even when no SlotTextureLoader is present.
			artifact_name = args["texture1"];
			if (loader != null)
			{
				loader.load_texture_by_name(artifact_name, true);
			}
		}
		if (sprite_anim != null)
		{
			if (args.ContainsKey("sprite_anim"))
			{
				// texture1 must be assigned whenever a sprite_anim key is given, since the
				// animation replaces the texture here.
				texture1.gameObject.SetActiveRecursively (false);
				artifact_name = args["sprite_anim"];

				// The first atlas in m_Atlases whose name matches is used; namePrefix is applied
				// only alongside a matched atlas, and with no match the animation keeps its
				// current atlas.
				if(args.ContainsKey("atlas_name") && m_Atlases!=null && m_Atlases.Length>0)
				{
					string atlasName = args["atlas_name"];
					for(int i=0; i < m_Atlases.Length; ++i)
					{
						if(m_Atlases[i] != null && m_Atlases[i].name == atlasName)
						{
							if(args.ContainsKey("namePrefix"))
							{
								sprite_anim.namePrefix = args["namePrefix"];
							}
							sprite_anim.AnimAtlas = m_Atlases[i];
							break;
						}
					}
				}
			}
			else
			{
				// Without a sprite_anim key the animation object is hidden.
				sprite_anim.gameObject.SetActiveRecursively (false);	
			}
		}
	}
	public override void Init(object init_vars)
	{
		// WindowBase runs the close callback once, so on_hide_finish must not run it again.
		windowData.m_CloseEvent = null;
		// close becomes on_close_window, which OnDestroy invokes.
		init(as_args(init_vars), close, windowData);
	}
	
	private int location_id = 1;
	private string artifact_name = string.Empty;
	// example ends here //

	private void Start () 
	{
		// Starts almost invisible so show's tween scales it up to Vector3.one.
		gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
	}
	
	// Window methods
	[Obfuscation(Exclude = true)]
	public override void show () 
	{
        // A custom sound with an empty name plays nothing; without the custom flag the default
        // "window-open" plays.
        if (custom_sound_open)
        {
            if (sound_name_open != string.Empty)
            {
                SoundManager.PlayFX(sound_name_open);
            }
        }
        else
        {
            SoundManager.PlayFX("window-open");
        }
        SlotTweenScale tween_show = SlotTweenScale.Begin(this.gameObject, ETweenType.window_show, Vector3.one);
        tween_show.eventReciever = gameObject;
        tween_show.functionName = "OnWindowShow";
    }
	
	[Obfuscation(Exclude = true)]
	public override void hide () 
	{
        SlotTweenScale tween_hide = SlotTweenScale.Begin(this.gameObject, ETweenType.window_hide, Vector3.one);
        tween_hide.eventReciever = gameObject;
        // When this tween finishes it calls on_hide_finish, which destroys the window.
        tween_hide.functionName = "on_hide_finish";
        
        if (custom_sound_close)
        {
            if (sound_name_close != string.Empty)
            {
                SoundManager.PlayFX(sound_name_close);
            }
        }
        else
        {
            SoundManager.PlayFX("window-close");
        }
	}
	// Window methods end //

	[Obfuscation(Exclude = true)]
	private void free_spin ()
	{		
		hide();
		
		//auto free spins
		if (WindowManager.count_window_in_list() == 1)
		{			
			Utils.find_object("slots").SendMessage("start_auto_free_spins");
		}
	}

	[Obfuscation(Exclude = true)]
	private void bonus_game ()
	{		
		hide();
		ScreenManager.load_screen(EScreen.match3);
	}

	[Obfuscation(Exclude = true)]
	private void bonus_game_close ()
	{		
		hide();
		ScreenManager.load_screen(EScreen.slots);
	}

	[Obfuscation(Exclude = true)]
	private void bonus_game_continue ()
	{
		// Costs 5 crystals. With fewer, the add-gems window opens and this one stays; with 7
		// crystals, 2 are left, the window hides and the current screen receives RestartGame.
		if (World.player.get_crystals_count () < 5)
		{
			WindowManager.show_modal_window(EGameWindow.wnd_add_gems);
		}
		else
		{
            World.player.update_crystals_count(-5);
			hide();
			ScreenManager.get_current_screen_object().SendMessage("RestartGame");
		}
	}

	[Obfuscation(Exclude = true)]
	private void wheel_again()
	{
		// Same pattern at 10 crystals: with fewer the add-gems window opens, otherwise 10 are
		// spent before the replay.
		if (World.player.get_crystals_count () < 10)
		{
			WindowManager.show_modal_window(EGameWindow.wnd_add_gems);
		}
		else
		{	
			World.player.update_crystals_count(-10);
			hide();
			// The daily wheel screen and the lobby wheel window share this prize window.
			if (ScreenManager.get_current_screen().GetScreenType() == EScreen.wheel)
				ScreenWheel.Replay();
			else
				GUIWheelOfFortuneHandler.Replay();
		}
	}

	[Obfuscation(Exclude = true)]
	private void on_hide_finish ()
	{
		// Destroys the parent, the window's root; destruction completes later in the frame, so the
		// code below still runs and OnDestroy follows.
		Destroy(this.transform.parent.gameObject);
		// After Init this event is null, so the callback here runs only for windows set up by
		// calling init directly with data that carries a close event.
		if (window_data!=null && window_data.m_CloseEvent!=null)
		{
			window_data.m_CloseEvent(window_data);
		}
	}
	
	[Obfuscation(Exclude = true)]
	private void buy_wild()
	{
		if (World.debug)
		{
			Debug.LogError("buy_wild");
		}
		OpenIABSlots.purchaseProduct("wild");
	}
	
	[Obfuscation(Exclude = true)]
	private void buy_bonus()
	{
		OpenIABSlots.purchaseProduct("bonus");
	}
	
	[Obfuscation(Exclude = true)]
	private void buy_scatter()
	{
		OpenIABSlots.purchaseProduct("scatter");
	}
	
	[Obfuscation(Exclude = true)]
	private void buy_first ()
	{
		// The product name comes from the configured first-bonus price rather than a fixed string.
		string item = GameConfData.Instance.m_priceManager.GetFirstBonusPrice().name;
		OpenIABSlots.purchaseProduct(item);
	}
	
	[Obfuscation(Exclude = true)]
	private void buy_extra_pack()
	{
		OpenIABSlots.purchaseProduct("extra_pack");
	}
	
	[Obfuscation(Exclude = true)]
	private void on_rate ()
	{
		hide();
		// Opens the store page for this app's own package name.
		NotificationUtils.OpenInMarket(NotificationUtils.getPackageName());
	}
	
	[Obfuscation(Exclude = true)]
	private void on_update_gms ()
	{
		hide();
		NotificationUtils.OpenInMarket("com.google.android.gms");
	}

	private void OnDestroy()
	{
		if (window_data == null)
		{
			// Without window data neither the map screen check nor on_close_window runs.
			return;
		}
		if (window_data.window_name == EGameWindow.wnd_new_achievement)
		{
			// Closing a new-achievement window while a theme can be opened clears the window list
			// and loads the map screen before the close callback fires.
			if (World.player.can_open_theme())
			{
				WindowManager.clear_window_list();
                ScreenManager.load_screen(EScreen.map_screen, true, false);
			}
		}
		if (on_close_window != null)
		{
			on_close_window(window_data);
		}
	}
}
