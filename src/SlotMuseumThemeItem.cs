/*
 * A theme button on the museum strip; a click on an unlocked theme that is not the current one
 * asks the controller to scroll to that theme's exposition.
 */
using UnityEngine;

[System.Reflection.ObfuscationAttribute(Exclude=true)]
public class SlotMuseumThemeItem : MonoBehaviour 
{
	public UISprite  		 statusSprite;
	public bool				 is_locked;
	public ETheme			 theme;
	public BoxCollider		 collider;
	private SlotMuseumController parent;

	public void Init(bool _locked, SlotMuseumController _parent)
	{
		is_locked = _locked;
		parent    = _parent;
		UpdateStatusSprite(theme);
	}
	
	public void UpdateStatusSprite(ETheme _theme)
	{ 
		bool isCurrentTheme = _theme == theme;
		
		// Locked items keep whatever sprite and scale they had.
		if (is_locked)
		{
			return;
		}
		
		// Non-current items are hidden by zero scale; MakePixelPerfect below sizes the current one
		// again.
		if (!isCurrentTheme) 
		{ 
			statusSprite.transform.localScale = Vector3.zero;
		}
		else
		{
			statusSprite.spriteName = "map_point_green";
			statusSprite.MakePixelPerfect();
		}

	}

	#region private methods

	[System.Reflection.ObfuscationAttribute(Exclude=true)]
	void on_click()
	{
		if (is_locked) return;
		if(parent.current_theme == theme) return;
		
        parent.show_exposition(theme, true);		
	}
	#endregion
}
