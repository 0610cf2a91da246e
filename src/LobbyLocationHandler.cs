/*
 * Drives one lobby location tile. Start compares the tile's theme with the player's last opened
 * theme and either greys the tile, lights all its stars, or lights stars by achievement count. It
 * also listens to Player.onLastThemeOpened to unlock the tile later. Clicking an unlocked tile
 * changes theme if needed, then loads the slots screen. A NONE tile opens the promo instead.
 */
using UnityEngine;

public class LobbyLocationHandler : MonoBehaviour {

	public UISprite spriteBgColored;
	public UISprite spriteLocation;
	public UISprite spriteLock;
	public UISprite[] stars;
	public UILabel   labelLocation;
	public ETheme theme;
	public EColorLocation colorLocation;

	private void Awake() {
		Player.onLastThemeOpened += OnThemeOpened;
	}

	private void OnDestroy() {
		Player.onLastThemeOpened -= OnThemeOpened;
	}

	void OnThemeOpened(ETheme _theme) {	
		// Reached or passed themes unlock; the newly opened theme only shows its stars, while
		// older themes get every star lit.
		if( (theme != ETheme.NONE) && (theme <= _theme) ) {
			// After Destroy, Unity reports spriteLock as null, so the unlock visuals run once per
			// tile.
			if(spriteLock != null) {
				Destroy(spriteLock.gameObject);
				spriteLocation.color = Color.white;
				SetColorBg();
			}

			for(int i = 0; i < stars.Length; i++)
				stars[i].enabled = true;
			if(theme < _theme) {
				for(int i = 0; i < stars.Length; i++)
					stars[i].spriteName = "lobby_star_ena";
			}
		}
	}

	void Start () {

		if(theme == ETheme.NONE)
			return;

		if(theme > World.player.get_last_theme()) {
		    for(int i = 0; i < stars.Length; i++) stars[i].enabled = false;	
			spriteLocation.color  = Color.gray;
			spriteBgColored.color = Color.gray;
		}
		else if(theme <  World.player.get_last_theme()) {
		    for(int i = 0; i < stars.Length; i++)  stars[i].spriteName = "lobby_star_ena";
			Destroy(spriteLock.gameObject);
			SetColorBg();
		}
		else {
			// Lights one star per achievement, so the achievement count must not exceed
			// stars.Length or indexing throws.
			for(int i = 0; i < World.player.get_achievements_count(); i++)
				stars[i].spriteName = "lobby_star_ena";
			Destroy(spriteLock.gameObject);
			SetColorBg();
		}
	
	}

	void SetColorBg() {
		switch(colorLocation) {
		case EColorLocation.color1:		spriteBgColored.color = new Color32(  0, 213,  16, 255); break;
		case EColorLocation.color2:		spriteBgColored.color = new Color32(  0, 125, 213, 255); break;
		case EColorLocation.color3:		spriteBgColored.color = new Color32(255,  23,   0, 255); break;
		case EColorLocation.color4:		spriteBgColored.color = new Color32(255,   0, 251, 255); break;
		}
	}
	
	void OnClick  () {
      
		if(theme == ETheme.NONE) {
		  // With use_ok_mobile set, the promo opens only from level 7 on.
		  if(World.instance.use_ok_mobile && World.player.get_level() < 7)
			return;
		    PromoController._instance.OpenPromo();
			return;
		}

		if(theme <= World.player.get_last_theme()) {
			if(ThemeManager.CurrentTheme != theme)	{
				// Subscribes before set_theme so the change event is caught; OnThemeIsLoaded
				// unsubscribes itself before loading the slots screen.
				ThemeManager.onThemeChanged += OnThemeIsLoaded;
				ThemeManager.set_theme(theme);				
			}
			else
				ScreenManager.load_screen(EScreen.slots);
			
			// Disabling the collider blocks further clicks from starting a second load.
			BoxCollider c = GetComponent<BoxCollider>();
			if (c != null)
				c.enabled = false;
		}
	}

	void OnThemeIsLoaded(object sender, System.EventArgs e) {
		ThemeManager.onThemeChanged -= OnThemeIsLoaded;
		ScreenManager.load_screen(EScreen.slots);
		
	}

}
