// The social buttons on the lobby (Google Play leader board, Odnoklassniki group) and the window that asks to update Google Play services.
using UnityEngine;

static class SocialPrefabs
{
    public static void Register()
    {
        Prefabs.Add(Prefabs.Window(EGameWindow.wnd_update_gms), UpdateGms);
    }

    public static void LobbyButtons(GameObject root, GameObject menu)
    {
        var score = B.Obj(root, "button_score", 400, 260);
        B.Box(score, 100, 80);
        score.AddComponent<LobbyScoreButtonHandler>().spriteLogo = B.Sprite(score, "sprite_logo", 0, 0, "ico_gplus");
        B.Button(root, "button_leader_board", 280, 260, 100, 80, menu, "on_score");

        var ok = B.Obj(root, "button_ok_group", 400, 160);
        B.Box(ok, 160, 80);
        var group = ok.AddComponent<UIbuttonOKGroup>();
        group.icon = B.Sprite(ok, "icon", -50, 0, "ico_ok");
        group.label = B.Label(ok, "label", 20, 0, "lbl_ok_login", "lbl_ok_login");
        group.locale = group.label.GetComponent<UILocalize>();
    }

    static GameObject UpdateGms()
    {
        var root = B.Obj(null, "wnd_update_gms");
        var window = B.Obj(root, "window");
        B.Box(window, 600, 400, 0, 0, 1);
        window.AddComponent<UIWindow>().label1 = B.Label(window, "label1", 0, 60, "Google Play services");
        B.Button(window, "button_update", 0, -100, 200, 80, window, "on_update_gms");
        B.Button(window, "button_close", 260, 160, 60, 60, window, "hide");
        return root;
    }
}
