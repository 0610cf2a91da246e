/*
 * Tracks the active theme in static state, loads that theme's marks atlas through
 * ResourcesDownloader, and raises onThemeChanged once the atlas is reported downloaded so
 * listeners can redraw. Awake stores the component in a static instance that set_theme relies on,
 * so set_theme works only after a ThemeManager has awoken in the scene. Start reads the saved
 * theme from World.player and loads its atlas, while set_theme swaps the atlas and writes the
 * choice back to the player. The same component also follows the device between the two landscape
 * orientations each frame. get_delta_y_animation answers a per-theme number for three mark names.
 */
using System.Reflection;
using UnityEngine;

[Obfuscation(Exclude = true, ApplyToMembers = true)]
public class ThemeManager : MonoBehaviour
{
    public static ETheme max_theme = ETheme.newzeland;

    /// <summary>
    /// Raised with a null sender and null args, so handlers must not rely on either; it fires from
    /// OnThemeAtlasIsDownloaded after an atlas download completes, or at once when set_theme is
    /// given the theme already active.
    /// </summary>
    public static event System.EventHandler onThemeChanged;
    static ThemeManager instance;

    /// <summary>
    /// Holds the enum's default value until Start or set_theme assigns it, so CurrentTheme read
    /// before a player exists does not reflect the player's choice.
    /// </summary>
    static ETheme current_theme;
    /// <summary>
    /// Name of the last atlas requested, empty until the first LoadThemeAtlas; set_theme unloads by
    /// this name, so it must always match the last download request.
    /// </summary>
    static string theme_atlas_name = string.Empty;

    public static string ThemeAtlasName { get { return theme_atlas_name; } }

    void Awake()
    {
        // set_theme is static but needs a component to start the download, so it goes through this
        // reference.
        instance = this;
    }
    // Use this for initialization
    void Start()
    {
        // Without a player no theme is read and no atlas is requested, so theme_atlas_name stays
        // empty.
        if (World.player != null)
        {
            current_theme = World.player.get_current_theme();
            LoadThemeAtlas();            
        }
    }

    void LoadThemeAtlas()
    {
        // The atlas name is the enum member's name plus a fixed suffix, e.g. ETheme.usa gives
        // "usa_marks_atlas".
        theme_atlas_name = current_theme.ToString() + "_marks_atlas";
        // OnThemeAtlasIsDownloaded is passed as the completion callback, so listeners hear of a
        // theme change only after the new atlas is reported downloaded.
        ResourcesDownloader.Download(theme_atlas_name, EResourceType.atlas, OnThemeAtlasIsDownloaded);
    }

    void OnThemeAtlasIsDownloaded(object sender, System.EventArgs e)
    {
        // The downloader's sender and args are dropped; listeners always get nulls.
        if (onThemeChanged != null) onThemeChanged(null, null);
    }

    public static void set_theme(ETheme theme_type)
    {
        // Choosing the theme already active skips the unload and reload and only re-raises the
        // event.
        if (theme_type != current_theme)
        {
            UISlotController.stateBarabans = null;
            // The choice is written to the player before the atlas swap starts, so it is stored
            // regardless of how the download ends.
            World.player.set_current_theme(theme_type);

            // Must run before current_theme and theme_atlas_name change: it unloads the old atlas
            // by the old name, which LoadThemeAtlas then overwrites.
            ResourcesDownloader.Unload(theme_atlas_name, EResourceType.atlas);
            current_theme = theme_type;

            // Goes through the static instance, so a ThemeManager must have run Awake;
            // onThemeChanged follows when the new atlas download reports completion.
            instance.LoadThemeAtlas();
        }
        else
        {
            // Listeners are still notified on this path, immediately instead of after a download.
            if (onThemeChanged != null) onThemeChanged(null, null);
        }
    }

    public static ETheme CurrentTheme { get { return current_theme; } }

    /// <summary>
    /// Starts as LandscapeLeft, so a first reading of any other value makes Update call
    /// AdjustOrientation.
    /// </summary>
    private DeviceOrientation orientation = DeviceOrientation.LandscapeLeft;
    void Update()
    {
        // Polled every frame; only a change from the last stored reading triggers work.
        if(orientation != Input.deviceOrientation)
        {
            AdjustOrientation();
        }
    }
    

    /// <summary>
    /// Allows automatic rotation between the two landscape orientations and disables both portrait
    /// ones.
    /// </summary>
    private void InitDevOrientation()
    {
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
    }

    private void AdjustOrientation()
    {
        // The new reading is stored even when it is not landscape, e.g. FaceUp or Portrait, so
        // Update stops re-checking while the screen keeps its current landscape orientation.
        orientation = Input.deviceOrientation;
        if (orientation == DeviceOrientation.LandscapeLeft)
        {
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }
        else if (orientation == DeviceOrientation.LandscapeRight)
        {
            Screen.orientation = ScreenOrientation.LandscapeRight;
        }
    }

    /// <summary>
    /// Two-level lookup: the outer switch picks the active theme, the inner one matches the mark
    /// name exactly and case-sensitively. A match returns at once; an unknown mark breaks out of
    /// its theme's case, and a theme with no case falls through the outer switch, both ending at
    /// the 0f below. E.g. usa with "scatter" gives -50f, usa with "Scatter" gives 0f.
    /// </summary>
    public static float get_delta_y_animation(string extra_mark)
    {
        switch(CurrentTheme)
        {                        
            case ETheme.usa:
                {
                    switch (extra_mark)
                    {
                        case "scatter":
                            return -50f;
                        case "bonus":
                            return -22f;
                        case "wild":
                            return -20f;
                    }
                }break;
            case ETheme.green:
                {
                    switch (extra_mark)
                    {
                        case "scatter":
                            return -43f;
                        case "bonus":
                            return -8f;
                        case "wild":
                            return -15f;
                    }
                }
                break;
            case ETheme.indiana:
                {
                    switch (extra_mark)
                    {
                        case "scatter":
                            return -40f;
                        case "bonus":
                            return -2f;
                        case "wild":
                            return -15f;
                    }
                }break;
                case ETheme.mexico:
                {
                    switch (extra_mark)
                    {
                        case "scatter":
                            return -43f;
                        case "bonus":
                            return -14f;
                        case "wild":
                            return -20f;
                    }                    
                }break;
                case ETheme.africa:
                {
                    switch (extra_mark)
                    {
                        case "scatter":
                            return -50f;
                        case "bonus":
                            return -20f;
                        case "wild":
                            return -20f;
                    }
                }break;
                case ETheme.egypt:
                {
                    switch (extra_mark)
                    {
                        case "scatter":
                            return -43f;
                        case "bonus":
                            return -12f;
                        case "wild":
                            return -13f;
                    }
                }break;
                case ETheme.italy:
                {
                    switch (extra_mark)
                    {
                        case "scatter":
                            return -46f;
                        case "bonus":
                            return -8f;
                        case "wild":
                            return -22f;
                    }
                }break;
                case ETheme.germany:
                {
                    switch (extra_mark)
                    {
                        case "scatter":
                            return -55f;
                        case "bonus":
                            // Written as 00f, this is simply zero, the same value an unknown mark
                            // gets.
                            return 00f;
                        case "wild":
                            return -16f;
                    }
                }break;
                case ETheme.ukraine:
                {
                    switch (extra_mark)
                    {
                        case "scatter":
                            return -52f;
                        case "bonus":
                            return -6f;
                        case "wild":
                            return -10f;
                    }
                }break;
                case ETheme.turkey:
                {
                    switch (extra_mark)
                    {
                        case "scatter":
                            return -40f;
                        case "bonus":
                            return -8f;
                        case "wild":
                            return -8f;
                    }
                }break;
                case ETheme.china:
                {
                    switch (extra_mark)
                    {
                        case "scatter":
                            return -32f;
                        case "bonus":
                            return -2f;
                        case "wild":
                            return -2f;
                    }
                }break;
                case ETheme.india:
                {
                    switch (extra_mark)
                    {
                        case "scatter":
                            return -46f;
                        case "bonus":
                            // The only positive value in the table.
                            return 6f;
                        case "wild":
                            return -10f;
                    }
                }break;
                case ETheme.russia:
                {
                    switch (extra_mark)
                    {
                        case "scatter":
                            return -46f;
                        case "bonus":
                            return -2f;
                        case "wild":
                            return -12f;
                    }
                }break;
                case ETheme.japan:
                {
                    switch (extra_mark)
                    {
                        case "scatter":
                            return -48f;
                        case "bonus":
                            return -28f;
                        case "wild":
                            return -6f;
                    }
                }break;
                case ETheme.australia:
                {
                    switch (extra_mark)
                    {
                        case "scatter":
                            return -42f;
                        case "bonus":
                            return -12f;
                        case "wild":
                            return -26f;
                    }
                }break;
                case ETheme.newzeland:
                {
                    switch (extra_mark)
                    {
                        case "scatter":
                            return -59f;
                        case "bonus":
                            return -12f;
                        case "wild":
                            return -5f;
                    }                                                        
                }break;                                
        }
        // Shared default for themes without a case and for mark names other than scatter, bonus
        // and wild; a null extra_mark also lands here because a string switch matches no case for
        // null.
        return 0f;
    }

}
