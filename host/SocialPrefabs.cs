// The social buttons on the lobby: the Google Play leader board (LobbyScoreButtonHandler and MainMenuCommands.on_score) and the Odnoklassniki group.
using UnityEngine;

static class SocialPrefabs
{
    public static void LobbyButtons(GameObject root, GameObject menu)
    {
        var score = B.Obj(root, "button_score", -440, -260);
        B.Box(score, 80, 60);
        score.AddComponent<LobbyScoreButtonHandler>().spriteLogo = B.Sprite(score, "sprite_logo", 0, 0, "ico_gplus");
        B.Button(root, "button_leader_board", -440, -190, 80, 60, menu, "on_score");

        var ok = B.Obj(root, "button_ok_group", 430, 200);
        B.Box(ok, 100, 60);
        var group = ok.AddComponent<UIbuttonOKGroup>();
        group.icon = B.Sprite(ok, "icon", -30, 0, "ico_ok");
        group.label = B.Label(ok, "label", 20, 0, "lbl_ok_login", "lbl_ok_login");
        group.locale = group.label.GetComponent<UILocalize>();
    }
}
