/*
 * Loads a named texture through ResourcesDownloader and shows it on the UITexture of the same
 * object with a new unlit material, opaque or transparent. The resolved name is kept in fool_name.
 * OnDestroy uses it to destroy the material and, when unload_on_destroy is set, unload the same
 * cache entry.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class UITextureDownloader : MonoBehaviour
{
    public string texture_name = string.Empty;
    private string fool_name = string.Empty;
    public bool unload_on_destroy = true;
    public bool in_theme = false;
    public bool use_pixel_perfect = false;
    public bool use_transition = false;
    public bool transparent = false;

    void Awake()
    {

        if (texture_name != string.Empty)
        {
            this.fool_name = texture_name;
            // In edit mode the theme stays green, because the current theme is read only while
            // playing.
            ETheme theme = ETheme.green;
            if (Application.isPlaying)
                theme = ThemeManager.CurrentTheme;
            if (in_theme)
                this.fool_name = theme.ToString() + "_" + this.fool_name;
            ResourcesDownloader.Download(this.fool_name, EResourceType.texture, OnDownload);
        }
    }

    internal void Download()
    {
        Awake();
    }

    void OnDownload(object sender, EventArgs e)
    {
        if (sender != null)
        {
            UITexture ui_texture = this.gameObject.GetComponent<UITexture>();
            if (ui_texture != null)
            {
                // The previous material is destroyed before a new one replaces it.
                DestroyImmediate(ui_texture.material);
                ui_texture.material = new Material(Shader.Find(transparent ? "Unlit/Transparent Colored" : "Unlit/Texture"));
                ui_texture.material.mainTexture = (Texture2D)sender;
                if (use_pixel_perfect)
                    ui_texture.MakePixelPerfect();
            }
        }
        // Runs whether or not a texture arrived, so the transition ends in either case.
        if (use_transition) 
        {
            Transition.Set(false);
        }
    }

    void OnDestroy()
    {
        UITexture ui_texture = this.gameObject.GetComponent<UITexture>();
        if (ui_texture != null)
        {
            DestroyImmediate(ui_texture.material);
        }
        if (unload_on_destroy)
            ResourcesDownloader.Unload(fool_name, EResourceType.texture);
    }
}
