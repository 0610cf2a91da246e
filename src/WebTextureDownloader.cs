/*
 * Fetches an image from a URL using a temporary GameObject whose coroutine calls back and then
 * destroys itself. The callback gets the texture as sender, or false for an empty URL or a failed
 * request. Nothing is cached, so every call downloads again.
 */
using System;
using System.Collections;
using UnityEngine;

public class WebTextureDownloader : MonoBehaviour
{
    static public void Download(string img, EventHandler callback)
    {
        // Callers must check whether sender is a texture or the boolean false.
        if (string.IsNullOrEmpty(img))
        {
            if (callback != null)
                callback(false, null);
            return;
        }
        GameObject go = new GameObject("Web Downloader");
        WebTextureDownloader downloader = go.AddComponent<WebTextureDownloader>();
        downloader.StartDownload(img, callback);
    }

    public void StartDownload(string img, EventHandler callback)
    {
        StartCoroutine(StartDownloadImg(img, callback));
    }

    private IEnumerator StartDownloadImg(string img, EventHandler callback)
    {
        WWW w = new WWW(img);
        yield return w;

        if (w.error == null && w.texture != null)
        {
            if (callback != null)
                callback(w.texture, null);
        }
        else
        {
            if (callback != null)
                callback(false, null);
            Debug.Log("Error load texture - " + w.error);
        }

        if (w != null)
            w.Dispose();

        Destroy(gameObject);
        yield return 0;
    }
}
