/*
 * Fills the UIAtlas on the same object with an atlas fetched through ResourcesDownloader,
 * prefixing the name with the current theme when in_theme is set. On download, it copies the
 * material and sprite list into the local atlas. On destroy, it clears them and unloads the shared
 * resource by name. Replace separately moves every scene UISprite from find_atlas to
 * replace_atlas.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class UIAtlasDownloader : MonoBehaviour
{
    public string atlas_name = string.Empty;
    public bool in_theme = false;
    public UIAtlas find_atlas = null;
    public UIAtlas replace_atlas = null;

    void Awake()
    {
        string res_name = atlas_name;
        if (in_theme)
            res_name = ThemeManager.CurrentTheme.ToString() + "_" + res_name;
        ResourcesDownloader.Download(res_name, EResourceType.atlas, OnDownload);
    }

    public void Replace()
    {
        if (find_atlas == null || replace_atlas == null)
            return;
        UISprite[] sprites = (UISprite[])FindSceneObjectsOfType(typeof(UISprite));
        for (int i = 0; i < sprites.Length; ++i)
            if (sprites[i].atlas == find_atlas)
                sprites[i].atlas = replace_atlas;
    }

    void OnDownload(System.Object sender, EventArgs e)
    {
        // A null sender leaves the local atlas unchanged.
        if (sender != null)
        {
            UIAtlas sprite = this.gameObject.GetComponent<UIAtlas>();
            UIAtlas atlas = (UIAtlas)sender;
            sprite.spriteMaterial = atlas.spriteMaterial;
            sprite.spriteList = atlas.spriteList;
            sprite = (UIAtlas)sender;
        }
    }

    void OnDestroy()
    {
        UIAtlas atlas = this.gameObject.GetComponent<UIAtlas>();
        if (atlas != null)
        {
            string res_name = atlas_name;
            // The name is rebuilt the same way as in Awake so the same cache entry is unloaded. If
            // the theme changed in between, a different name results.
            if (in_theme)
                res_name = ThemeManager.CurrentTheme.ToString() + "_" + res_name;
            if (atlas.spriteMaterial != null)
                atlas.spriteMaterial.mainTexture = null;
            atlas.spriteMaterial = null;
            atlas = null;
            ResourcesDownloader.Unload(res_name, EResourceType.atlas);
        }
    }
}
