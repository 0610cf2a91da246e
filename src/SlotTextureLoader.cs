/*
 * Loads a texture through ResourcesDownloader and puts it on this object's UITexture, creating an
 * unlit material if it has none. The name can be prefixed with the player's current theme, and the
 * full name is kept so Unload and OnDestroy release the resource that was requested last.
 */
using UnityEngine;

[System.Reflection.ObfuscationAttribute(Exclude=true)]
public class SlotTextureLoader : MonoBehaviour
{
	#region inspector
    public bool theme_dependence;
    public bool use_transition;
    public bool make_pixel_perfect;
    public string texture_name = string.Empty;
    public bool transparent = true;
    public Material material;
	
    #endregion

    private string fool_name = string.Empty;

    #region unity behavior

    void Awake()
    {
        load();
    }

    #endregion

    #region public methods

    public void load()
    {
        if (texture_name == string.Empty) return;
		
        load_texture_by_name(texture_name, make_pixel_perfect);
    }

    public void load_texture_by_name(string t_name, bool pixel_perfect = false)
    {
        texture_name = t_name;
        make_pixel_perfect = pixel_perfect;
    
        // With theme_dependence, a current theme X and the name bg, the full name is X_bg.
        fool_name = (theme_dependence ? World.player.get_current_theme().ToString() + "_" : string.Empty) + texture_name;

        UIWidget widget = GetComponent<UIWidget>();
        
        ResourcesDownloader.Download(fool_name, EResourceType.texture, OnDownload);
    }

    #endregion

    #region private methods

    private void OnDownload(object sender, System.EventArgs e)
    {
        // A null sender leaves the widget as it was; the transition is ended either way.
        if (sender != null)
        {
        	UITexture widget = gameObject.GetComponent<UITexture>();
            
			if (widget != null)
	        {
	            if (widget.material == null) widget.material = new Material(Shader.Find(transparent ? "Unlit/Transparent Colored" : "Unlit/Texture"));
				
				widget.material.mainTexture = (Texture2D)sender;
	
	            if (make_pixel_perfect) widget.MakePixelPerfect();
	        }
        }
		
		if (use_transition) Transition.Set(false);
    }
    
    public void Unload()
    {
    	ResourcesDownloader.Unload(fool_name, EResourceType.texture);
    }
    
    void OnDestroy()
    {
    	UITexture widget = gameObject.GetComponent<UITexture>();
		// Destroys the widget's material, including one created in OnDownload, before the texture
		// is released.
		if (widget != null) DestroyImmediate(widget.material);
		
        ResourcesDownloader.Unload(fool_name, EResourceType.texture);
    }

    #endregion
}
