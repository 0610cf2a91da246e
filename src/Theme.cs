/*
 * Holds one theme's resources loaded from an asset bundle, keyed by name. The owner calls load to
 * mark the theme as pending and OnLoaded with the bundle when it arrives; lookups before that
 * return null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Theme
{
	public ETheme theme_type;
	private UIAtlas theme_atlas;
	public bool isLoaded = false;
	private Dictionary<string,UnityEngine.Object> cache = new Dictionary<string ,UnityEngine.Object>(); 
	private string marks_atlas_name = string.Empty;	
		
	public Theme(ETheme theme_type) 
	{
		this.theme_type = theme_type;
		// The atlas key is built from the enum name, so the green theme uses "green_marks_atlas".
		marks_atlas_name = theme_type.ToString() + "_marks_atlas";
	}


	internal void load()
	{
		isLoaded = false;
	}
	internal void OnLoaded(AssetBundle bndl)
	{		
		// A fresh cache on each load drops anything stored from an earlier bundle.
		cache = new Dictionary<string ,UnityEngine.Object>();

		cache.Add(marks_atlas_name, bndl.Load(marks_atlas_name, typeof(UIAtlas)));
		isLoaded = true;		
	}

	public T get_resource_by_name<T>(string name) where T : UnityEngine.Object
	{
		if(cache.ContainsKey(name))
			return (T)cache[name];
		
		return null;
	}
	
	public UIAtlas get_marks_atlas()
	{
		return get_resource_by_name<UIAtlas>(marks_atlas_name);
	}
		
	public void unload()
	{
		cache.Clear();
		// Clearing the cache first lets Unity release the atlas during the unused-asset sweep.
		Resources.UnloadUnusedAssets();
	}
}
