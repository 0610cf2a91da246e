/*
 * Runs the museum screen: a strip of theme items, unlocked up to the player's last theme, and an
 * exposition area showing the chosen theme's artefacts. Two exposition objects take turns: picking
 * a theme places the idle one 1280 units to the side, tweens the panel over to it and fills it,
 * while the background shifts 40 units. lockCollider blocks input from the start of a scroll until
 * OnFinishScroll. The find-artifacts label fades out while scrolling and returns only on the last
 * opened theme when it is not the final theme.
 */
using UnityEngine;

[System.Reflection.ObfuscationAttribute(Exclude=true)]
public class SlotMuseumController : MonoBehaviour 
{
    public  SlotMuseumExposition[] expositions;
    public  SlotMuseumThemeItem[] themes;
    
    public BoxCollider lockCollider;
    public UILabel    		label_current_bonus;
    public UILabel    		label_find_artifacts;
    public Transform  		expositions_panel;
    public Transform  		museum_bg;
	private Player			m_player;	
	
	private SlotMuseumExposition 	current_exposition;
	public SlotMuseumExposition exposition_1;
    public SlotMuseumExposition exposition_2;
    internal     ETheme			 current_theme;
	
	public UIPanel scroll_themes_panel;
    #region unity behaviour
	
    void Start()
    {
		m_player = World.player;
		current_exposition = exposition_1;
		current_theme      = m_player.get_last_theme();
		
		// The &count placeholder is replaced with the museum bonus for the player's achievement
		// count.
		label_current_bonus.text =  Localization.instance.Get("lbl_bonus_count").Replace("&count", GameData.museum_bonus(m_player.get_achievements_count()).ToString());
        
		init_themes_scrool();
        
		set_scroll_to_current_theme();
		set_current_theme_icon();
		show_exposition(current_theme, false);
	    
	    lockCollider.enabled = false;
	    
	    
	    if (World.player.get_last_theme() == ThemeManager.max_theme)
	    {
	    	label_find_artifacts.alpha = 0.0f;
	    }
    }
    
    private void set_scroll_to_current_theme()
    {
		int ct = (int)current_theme;
    	
		// Themes below 8 fit without scrolling; for theme 10, dx is 3 × 124 = 372. The panel moves
		// left and its clip range right by the same amount so the visible window stays in place.
		if (ct < 8) return;
		
		float dx = (ct - 7) * 124;
		
		Vector3 cp = scroll_themes_panel.transform.localPosition; cp.x -= dx;
    	scroll_themes_panel.transform.localPosition = cp;
    	
    	Vector4 cpr = scroll_themes_panel.clipRange; cpr.x += dx;
    	scroll_themes_panel.clipRange = cpr;
    }
	
    private void init_themes_scrool()
    {
        int last_theme = (int)m_player.get_last_theme();
        for (int i = 0; i < themes.Length; ++i)
        {
            themes[i].Init((int)themes[i].theme > last_theme, this);
        }        
    }
    
    #endregion

    #region private methods
    
    public void show_exposition(ETheme theme, bool with_scroll)
    {
        if (with_scroll)
        {
            expositions_panel.transform.localPosition = new Vector3(0, 0, 0);

            // Compared before current_theme is updated below; a higher theme brings the next
            // exposition in from the right.
            float   dx  = current_theme < theme ? 1280 : -1280; 
            float 	dxb = current_theme < theme ? -40 : 40; 
            // With the background at -660 and moving forward, it goes to -700, kept within -1400
            // to -640.
            Vector3 target_bg = new Vector3(Mathf.Clamp(museum_bg.transform.localPosition.x + dxb, -1400, -640), 400, 3);
				            
            if(current_exposition == exposition_1)
            {
                exposition_1.transform.localPosition = new Vector3(0, 0 ,0);
                exposition_2.transform.localPosition = new Vector3(dx, 0 ,0);

                scroll_grid(new Vector3( -dx, 0, 0));
                
                current_exposition = exposition_2;
            }
            else
            {
                exposition_2.transform.localPosition = new Vector3(0, 0 ,0);
                exposition_1.transform.localPosition = new Vector3(dx, 0 ,0);
                            
                scroll_grid(new Vector3( -dx, 0, 0));
                current_exposition = exposition_1;
            }

            scroll_bg(target_bg);
        }

        current_theme = theme;

        int m_reason_count = m_player.get_achievements_count();
        // Earlier themes show all four artefacts; the last theme shows as many as the player's
        // achievement count.
        if(theme < m_player.get_last_theme())
        {
            m_reason_count = 4;
        }
        
        current_exposition.fill_artefacts(theme, m_reason_count);

        set_current_theme_icon();
    }

    private void set_current_theme_icon()
    {
        for (int i = 0; i < themes.Length; ++i)
        {
            if(themes[i].is_locked) continue;
            
            themes[i].UpdateStatusSprite(current_theme);
        }
    }

    private void scroll_grid(Vector3 target_scroll)
    {
    	TweenAlpha.Begin(label_find_artifacts.gameObject, 0.5f, 0.0f);
    	
    	lockCollider.enabled = true;
        TweenPosition tween = TweenPosition.Begin(expositions_panel.gameObject, 0.8f, target_scroll);
        tween.method 			= UITweener.Method.EaseInOut;
        tween.eventReceiver 	= this.gameObject;
        tween.callWhenFinished 	= "OnFinishScroll";
    }
    
    private void scroll_bg(Vector3 target_scroll)
    {
        lockCollider.enabled = true;
        // Same 0.8 s as the grid tween but with no callback; the grid's OnFinishScroll releases
        // the lock.
        TweenPosition tween = TweenPosition.Begin(museum_bg.gameObject, 0.8f, target_scroll);
        tween.method        = UITweener.Method.EaseInOut;
    }
    
    [System.Reflection.ObfuscationAttribute(Exclude=true)]
    void OnFinishScroll()
    {
        lockCollider.enabled = false;
        
        if (current_theme == World.player.get_last_theme() && current_theme != ThemeManager.max_theme)
        	TweenAlpha.Begin(label_find_artifacts.gameObject, 0.5f, 1.0f);
    }
    
    [System.Reflection.ObfuscationAttribute(Exclude=true)]
    public void on_lobby()
    {
        ScreenManager.load_screen(EScreen.lobby);
    }
    #endregion
}
