/*
 * Caches textures as files in Unity's temporary cache folder, keyed by the URL's file name alone,
 * so URLs ending in the same name share one file.
 */
using UnityEngine;
using System;
using System.IO;

public class CacheManager
{
	public static bool isCached(string url)
	{
		string filename = Path.GetFileName(url);
		return File.Exists(Application.temporaryCachePath + "/" + filename);
	
	}

	public static string getCachedUrl(string url)
	{
		string filename = Path.GetFileName(url);
		return Application.temporaryCachePath + "/" + filename;
	}

	public static void SaveTexture(Texture2D textr, string url)
	{
		byte[] textureBytes= new byte[0];
		// An extension containing "png" is encoded as PNG; any other extension, or none, is
		// encoded as JPG.
		if (Path.GetExtension(url).Contains("png")){
			textureBytes = textr.EncodeToPNG();
		}
		else{
			textureBytes = textr.EncodeToJPG();
		}

		File.WriteAllBytes(getCachedUrl(url), textureBytes);
	}

	public static Texture2D LoadTexture(string url)
	{
		// LoadImage resizes this 1x1 placeholder to the size of the stored image.
		Texture2D tex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
			
		byte[] textureBytes = null;	
		textureBytes = File.ReadAllBytes(getCachedUrl(url));

		tex.LoadImage(textureBytes);
			
		tex.Apply();
		return tex;
	}
}
