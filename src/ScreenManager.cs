/*
 * Keeps one screen prefab alive under a persistent anchor and swaps it on request. load_screen
 * saves player state and can ask the current screen whether it may close. It then destroys the old
 * prefab, instantiates the new one from Resources and initialises its ScreenBase with an optional
 * parameter. The static accessors read the single instance set in Awake, so Awake must have run
 * first. Update sends the Escape key to the open windows or, when none are open, to the current
 * screen.
 */
using UnityEngine;
using System;
using System.Reflection;

[ObfuscationAttribute(Exclude = true)]
public class ScreenManager : MonoBehaviour
{
    public UIRoot root;
    public Transform anchor;

    private GameObject current_prefab;
    private ScreenBase current_screen;

    private static ScreenManager instance = null;

    /// <summary>
    /// Raised through ScreenIsLoaded; nothing fires when there are no subscribers.
    /// </summary>
    public static event EventScreen OnScreenIsLoaded;

    public delegate void EventScreen(EScreen screen);

    internal static void ScreenIsLoaded(EScreen screen)
    {
        if (OnScreenIsLoaded != null)
            OnScreenIsLoaded(screen);
    }

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    public static UIRoot get_root()
    {
        return instance.root;
    }

    public static ScreenBase get_current_screen()
    {
        return instance.current_screen;
    }

    public static GameObject get_current_screen_object()
    {
        return instance.current_prefab;
    }

    public static void load_screen(EScreen screen, bool with_confirm)
    {
        load_screen(screen, null, with_confirm);
    }

    public static void load_screen(EScreen screen)
    {
        load_screen(screen, null, false);
    }        

    /// <summary>
    /// Asking for the screen already shown only stores player state. A confirmed switch is
    /// cancelled when CanCloseScreen returns false.
    /// </summary>
    public static void load_screen(EScreen screen, System.Object parametr, bool with_confirm = false)
    {
        World.player.store_state();
        if (instance.current_screen == null || instance.current_screen.GetScreenType() != screen)
        {
            if (with_confirm && instance.current_screen != null && !instance.current_screen.CanCloseScreen())
                return;
            // Multi-touch is on only for the map screen.
            Input.multiTouchEnabled = screen == EScreen.map_screen;
            Transition.Set(true);
            Destroy(instance.current_prefab);
            GameObject prefab = Resources.Load("prefabs/screens/" + get_screen_prefab_name(screen)) as GameObject;
            instance.current_prefab = Instantiate(prefab) as GameObject;
            instance.current_prefab.name = screen.ToString();
            // Parented under anchor with unit scale and zero local position, so the screen sits
            // exactly on the anchor.
            instance.current_prefab.transform.parent = instance.anchor;
            instance.current_prefab.transform.localScale = Vector3.one;
            instance.current_prefab.transform.localPosition = Vector3.zero;
            // A prefab without a ScreenBase still loads but gets no Init call. current_screen then
            // becomes null, so the next request always switches.
            instance.current_screen = instance.current_prefab.GetComponent<ScreenBase>(); 
            if (instance.current_screen != null)
                instance.current_screen.Init(parametr);
            GoogleAnalytics.ScreenIsLoaded();
            NotificationUtils.RemoveNotification();
        }
    }

    /// <summary>
    /// lobby always maps to lobby_new. museum and slot_museum map to museum in single mode and to
    /// slot_museum otherwise. slots maps to slots_new, and any other screen uses its enum name.
    /// </summary>
    static private string get_screen_prefab_name(EScreen screen)
    {
        if (screen == EScreen.lobby)
            return "lobby_new";
        string prefab_name = screen.ToString();
        switch (screen)
        {
            case EScreen.lobby:
                prefab_name = World.instance.SingleMode ? "lobby" : World.instance.use_facebook ? "lobby_full_fb" : "lobby_full";
                break;
            case EScreen.museum:
                prefab_name = World.instance.SingleMode ? "museum" : "slot_museum";
                break;
            case EScreen.slot_museum:
                prefab_name = World.instance.SingleMode ? "museum" : "slot_museum";
                break;
            case EScreen.slots:
                prefab_name = "slots_new";
                break;
        }
        return prefab_name;
    }

    private void Update()
    {
        // Ignored while a transition is active or when no screen is set.
        if (Input.GetKeyUp(KeyCode.Escape) && !Transition.isActive() && current_screen != null)
        {
            if (WindowManager.count_window_in_list() > 0)
                WindowManager.press_back();
            else
                current_screen.OnBack();
        }
    }
}
