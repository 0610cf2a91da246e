// The lobby's settings corner (no settings window exists among the window prefabs, so the lobby offers them):
// the music and sound checkboxes of SettingsController and the language popup; and the lobby's ScreenBase.
using UnityEngine;

static class SettingsPrefabs
{
    public static void AddToLobby(GameObject lobby)
    {
        // The lobby has no screen class of its own: the plain ScreenBase plays game_music and reports the load.
        lobby.AddComponent<ScreenBase>();

        var settings = B.Obj(lobby, "settings", 330, 270).AddComponent<SettingsController>();
        settings.checkboxMusic = Checkbox(settings.gameObject, "checkbox_music", 0, "OnCheckMusic");
        settings.checkboxSound = Checkbox(settings.gameObject, "checkbox_sound", 70, "OnCheckSound");

        var language = B.Obj(lobby, "language", -250, 270);
        language.AddComponent<UISprite>().spriteName = "button_language";
        B.Box(language, 160, 50);
        language.AddComponent<UIPopupList>().textLabel = B.Label(language, "label_language", 0, 0, "");
        language.AddComponent<LanguageSelection>();
    }

    static UICheckbox Checkbox(GameObject parent, string name, float x, string function)
    {
        var go = B.Obj(parent, name, x, 0);
        go.AddComponent<UISprite>().spriteName = name;
        B.Box(go, 60, 60);
        var box = go.AddComponent<UICheckbox>();
        box.checkSprite = B.Sprite(go, "check", 0, 0, "checkbox_on", -1);
        box.eventReceiver = parent;
        box.functionName = function;
        return box;
    }
}
