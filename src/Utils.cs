using UnityEngine;
using System.Collections.Generic;
using System;

public class Utils
{
	public static GameObject find_object (string name, GameObject parent = null)
	{
		GameObject obj = GameObject.Find(name);
		if (parent != null && parent.transform.FindChild(name) != null)
			obj = parent.transform.FindChild(name).gameObject;
		if (obj == null)
			return null;
		return obj;
	}

	public static UILabel find_label (string name, GameObject parent = null)
	{
		GameObject obj = find_object(name, parent);
		if (obj == null)
			return null;
		
		return obj.GetComponent<UILabel>();
	}

	public static UISprite find_sprite (string name, GameObject parent = null)
	{
		GameObject obj = find_object(name, parent);
		if (obj == null)
			return null;
		return obj.GetComponent<UISprite>();
	}

	private static List<string> marks = new List<string>()
	{
		"mark_01",
		"mark_02",
		"mark_03",
		"mark_04",
		"mark_05",
		"mark_06",
		"mark_07",
		"mark_08",
		"mark_09",
		"mark_10",
		"mark_11",
		"mark_12"
	};
	
	public static string get_mark_name_by_id (int mark_id)
	{
		return marks[mark_id - 1];
	}
	
	public static void MyDelay(int seconds)
    {
        DateTime startTime = DateTime.Now + TimeSpan.FromSeconds(seconds);
        do
        {
            //Wait for the time delay 
        } while (DateTime.Now < startTime);
    }

	internal static string GetPath (string resource_name)
	{
		string path = string.Empty;

		#if UNITY_ANDROID && !UNITY_EDITOR
		path = Application.streamingAssetsPath;//extra_asset bundles path
		#else
		path = Application.streamingAssetsPath;
		#endif

		return path + "/"  + resource_name + ".u3d";
	}

	internal static string GetCachePath()
	{
		return Application.persistentDataPath + "/";
	}

}
