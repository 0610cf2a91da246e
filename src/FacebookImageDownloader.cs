using System;
using UnityEngine;

/// <summary>
/// Profile pictures: from the disk cache (CacheManager) when there, otherwise downloaded
/// (WebTextureDownloader) and then cached. A failed download never calls back.
/// </summary>
public static class FacebookImageDownloader {
	public static void Download(string url, Action<Texture2D> onLoaded) {
		if (CacheManager.isCached(url)) {
			onLoaded(CacheManager.LoadTexture(url));
			return;
		}
		WebTextureDownloader.Download(url, (sender, e) => {
			Texture2D texture = sender as Texture2D;
			if (texture == null)
				return;
			onLoaded(texture);
			CacheManager.SaveTexture(texture, url);
		});
	}
}
