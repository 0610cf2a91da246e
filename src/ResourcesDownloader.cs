/*
 * Loads named assets from asset bundles once and shares them. A static cache maps each name to a
 * ResourceInfo that holds the loaded object and the callbacks waiting for it. Download answers
 * from the cache, queues the callback behind a load already in flight, or creates a temporary
 * GameObject. That object's coroutine fetches the bundle, extracts the asset by type, notifies the
 * queued callbacks and then destroys itself. Unload releases the asset and drops the entry, so a
 * later Download starts a fresh fetch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class ResourcesDownloader : MonoBehaviour
{
    /// <summary>
    /// Keyed by resource name. An entry whose recource is still null marks a load that has not
    /// finished.
    /// </summary>
    static private Dictionary<string, ResourceInfo> cache = new Dictionary<string, ResourceInfo>();

    static public object GetFromCache(string res_name)
    {
        if (cache.ContainsKey(res_name))
            return cache[res_name].recource;
        return null;
    }

    /// <summary>
    /// An empty name returns without calling back. For a name that is already loaded, the callback
    /// runs at once and synchronously, with the object as sender. For a pending name, the callback
    /// is appended so Notify reaches it later.
    /// </summary>
    static public void Download(string res_name, EResourceType res_type, EventHandler callback)
    {
        if (res_name == string.Empty)
            return;
        ResourceInfo res_info = null;

        if (cache.ContainsKey(res_name))
        {
            if (cache[res_name].recource != null)
            {
                if (callback != null)
                    callback(cache[res_name].recource, null);
            }
            else
                cache[res_name].callbacks.Add(callback);
            return;
        }

        res_info = new ResourceInfo(res_name, res_type, callback);
        // The entry is added before the fetch starts. Requests for the same name in the meantime
        // therefore join its callback list instead of starting a second download.
        cache.Add(res_name, res_info);


        if (res_info == null) return;

        GameObject go = new GameObject(res_name + "Res Downloader");
        ResourcesDownloader downloader = go.AddComponent<ResourcesDownloader>();
        downloader.StartDownload(res_info);
    }

    public void StartDownload(ResourceInfo resInfo)
    {
        StartCoroutine(LoadResource(resInfo));
    }

    private IEnumerator LoadResource(ResourceInfo resInfo)
    {
        string path = Utils.GetPath(resInfo.name);

        WWW w = new WWW(path);
        yield return w;

        // On failure the entry is dropped, so the next request for that name fetches it again.
        if (w.error == null && w.assetBundle != null)
        {
            // The asset is loaded under the same name as the bundle. A type not listed here leaves
            // recource null, and callbacks receive null.
            switch (resInfo.type)
            {
                case EResourceType.texture:
                    resInfo.recource = w.assetBundle.Load(resInfo.name, typeof(Texture2D)) as Texture2D;
                    break;
                case EResourceType.material:
                    resInfo.recource = w.assetBundle.Load(resInfo.name, typeof(Material)) as Material;
                    break;
                case EResourceType.atlas:
                    resInfo.recource = w.assetBundle.Load(resInfo.name, typeof(UIAtlas)) as UIAtlas;
                    break;
                case EResourceType.sound:
                    resInfo.recource = w.assetBundle.Load(resInfo.name, typeof(AudioClip)) as AudioClip;
                    break;
            }
            // Callbacks run before the bundle is unloaded. Passing false keeps the loaded asset
            // alive while freeing the bundle itself.
            resInfo.Notify();
            w.assetBundle.Unload(false);
        }
        else
        {
            Debug.Log("Error load bundle - " + w.error);
            // Callbacks queued on this entry are not called on this path.
            cache.Remove(resInfo.name);
        }
        if (w != null)
            w.Dispose();

        // The component also runs in edit mode. Destroy is not allowed there, so DestroyImmediate
        // is used instead.
        if (Application.isPlaying)
            Destroy(gameObject);
        else
            DestroyImmediate(gameObject);
        yield return 0;
    }

    static void WebLoadResource(ResourceInfo resInfo)
    {
        string path = "web/" + resInfo.name;

        switch (resInfo.type)
        {
            case EResourceType.texture:
                resInfo.recource = Resources.Load(path, typeof(Texture2D)) as Texture2D;
                break;
            case EResourceType.material:
                resInfo.recource = Resources.Load(path, typeof(Material)) as Material;
                break;
            case EResourceType.atlas:
                resInfo.recource = Resources.Load(path, typeof(UIAtlas)) as UIAtlas;
                break;
            case EResourceType.sound:
                resInfo.recource = Resources.Load(path, typeof(AudioClip)) as AudioClip;
                break;
        }
        resInfo.Notify();
    }

    /// <summary>
    /// res_type is not read here; the stored ResourceInfo's own type decides what is released.
    /// Unknown names do nothing. UnloadUnusedAssets then frees assets that are no longer
    /// referenced.
    /// </summary>
    static public void Unload(string res_name, EResourceType res_type)
    {
        if (cache.ContainsKey(res_name))
        {
            cache[res_name].Unload();
            cache[res_name] = null;
            cache.Remove(res_name);
            Resources.UnloadUnusedAssets();
        }
    }

}

/// <summary>
/// One cache entry per name. It holds the requested type, the loaded object once ready, and every
/// callback registered while loading.
/// </summary>
public class ResourceInfo
{
    public string name = string.Empty;
    public EResourceType type;
    public List<EventHandler> callbacks = new List<EventHandler>();
    public bool in_theme;
    public object recource;

    public ResourceInfo(string name, EResourceType type, EventHandler callback)
    {
        this.name = name;
        this.type = type;
        callbacks.Add(callback);
    }

    /// <summary>
    /// Only atlases and textures release anything. For an atlas, the main texture of its sprite
    /// material is unloaded. For a texture, the object itself is unloaded and destroyed. Other
    /// types keep recource.
    /// </summary>
    public void Unload()
    {
        switch (type)
        {
            case EResourceType.atlas:
                UIAtlas atlas = (UIAtlas)recource;
                if (atlas != null)
                    Resources.UnloadAsset(atlas.spriteMaterial.mainTexture);
                recource = null;
                break;
            case EResourceType.texture:
                Texture2D tex = (Texture2D)recource;
                Resources.UnloadAsset(tex);
                UnityEngine.Object.Destroy(tex);
                recource = null;
                break;
        }
    }

    /// <summary>
    /// Each non-null callback receives the loaded object as sender and null arguments. The list is
    /// not cleared afterwards.
    /// </summary>
    public void Notify()
    {
        foreach (EventHandler callback in callbacks)
            if (callback != null)
                callback(recource, null);
    }
}
