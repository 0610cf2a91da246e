/*
 * Shows one theme's artefacts: it sets the localized location name and loads count artefact
 * textures after unloading the old ones.
 */
using UnityEngine;

[System.Reflection.ObfuscationAttribute(Exclude=true)]
public class SlotMuseumExposition : MonoBehaviour
{
    public UILabel expositionName;
    public UITexture[] artefacts;

    public void fill_artefacts(ETheme theme, int count)
    {
        // Theme 3 gives the key location_name_03.
        expositionName.text = Localization.instance.Get("location_name_" + ((int)theme).ToString().PadLeft(2, '0'));
    	
        UnloadTextures();

        // count must not exceed artefacts.Length; artefact i loads <theme>_museum_art_0<i+1>, so
        // the first is <theme>_museum_art_01.
        for (int i = 0; i < count; i++)
        {
            artefacts[i].pivot = UIWidget.Pivot.Bottom;
        	artefacts[i].GetComponent<SlotTextureLoader>().load_texture_by_name(theme.ToString() + "_museum_art_0" + (i + 1), true);
        	artefacts[i].MarkAsChanged();
        }
    }
    
    public void UnloadTextures()
    {
    	for (int i = 0; i < artefacts.Length; ++i)
        {
            if (artefacts[i].material != null)
            {
               artefacts[i].GetComponent<SlotTextureLoader>().Unload();
               // Zero scale hides the unloaded widget.
               artefacts[i].transform.localScale = Vector3.zero;
            }
        }       
    }
    
    void OnDestroy()
    {
        UnloadTextures();
    }
}
