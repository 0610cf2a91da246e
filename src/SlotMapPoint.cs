/*
 * A map point that shows a lock, green (selected) or red status sprite and hides its location art
 * while locked.
 */
using UnityEngine;

[System.Reflection.ObfuscationAttribute(Exclude=true)]
public class SlotMapPoint : MonoBehaviour 
{
	public UISprite status_sprite;
	public UISprite location_sprite;
	public ETheme theme;
	
	private bool is_selected;
	/// <summary>
	/// Starts true, so a point never passed to Init draws as locked.
	/// </summary>
	private bool is_locked = true;
	
	public Vector3 avatarPosition = Vector3.zero;

	#region unity behaviour
	
	void Start()
	{
		UpdateStatusSprite();
	}
	
	#endregion
	
	#region public methods
	
	public void Init(bool _locked, bool _selected)
	{
		is_locked   = _locked;
		is_selected = _selected;
		
		UpdateStatusSprite();
	}
	
	public bool IsLocked()
	{
		return is_locked;
	}	
	
	public bool IsSelected()
	{
		return is_selected;
	}
	
	#endregion
	
	#region private methods

	private void UpdateStatusSprite()
	{
		if (is_locked)
		{
			status_sprite.spriteName = "map_point_lock";
			// Removing the collider makes a locked point unclickable, and Init does not add it
			// back.
			BoxCollider col = gameObject.GetComponent<BoxCollider>();
			Destroy(col);
		}
		else
		{
			status_sprite.spriteName = is_selected ? "map_point_green" : "map_point_red";
		}
		
		status_sprite.MakePixelPerfect();
		
		if (location_sprite != null)
		{
			location_sprite.alpha = is_locked ? 0.0f : 1.0f;
		}
	}
	
	[System.Reflection.ObfuscationAttribute(Exclude=true)]
	void OnClick()
	{
		ScreenMap.SetActivePoint(this, false);
	}
	#endregion
}
