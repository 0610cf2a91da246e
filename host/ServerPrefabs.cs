// The leader boards (SocialRatingWindow) the web lobby shows across its top when the game runs in a page (--url).
using UnityEngine;

static class ServerPrefabs
{
    /// <summary>
    /// Width of one rating cell; the panel clips to five of them.
    /// </summary>
    const float Row = 130f;

    public static void Rating(GameObject lobby)
    {
        // The board is built only when Application.absoluteURL is set, which Program does for
        // --url.
        if (string.IsNullOrEmpty(Application.absoluteURL)) return;
        var go = B.Obj(lobby, "social_rating_window", 60, 230);
        var window = go.AddComponent<SocialRatingWindow>();
        window.buttonFriends = TabButton(go, "button_friends", -140, "OnFriendsClick");
        window.buttonOverall = TabButton(go, "button_overall", -10, "OnOverallClick");
        window.labelFriends = B.Label(go, "label_friends", 110, 55, "");
        window.labelOverall = B.Label(go, "label_overall", 200, 55, "");

        var panel = B.Obj(go, "rating_panel", 0, -20);
        // The clip range is 5 * 130 = 650 wide and 90 high, so five cells show at once and the
        // draggable panel scrolls the rest.
        panel.AddComponent<UIPanel>().clipRange = new Vector4(0, 0, 5 * Row, 90);
        window.ratingPanel = panel.AddComponent<UIDraggablePanel>();
        // -2 * Row is -260, so with cellWidth Row, five cells at -260, -130, 0, 130 and 260 span
        // the 650-wide clip range.
        window.ratingGrid = B.Add<UIGrid>(panel, "rating_grid", -2 * Row);
        window.ratingGrid.cellWidth = Row;

        // The blank item is the template row under the grid; its avatar, position, name and score
        // fields are wired to its UIRatingUser.
        var item = B.Obj(window.ratingGrid.gameObject, "blank_item");
        window.blankItem = item.transform;
        var row = item.AddComponent<UIRatingUser>();
        row.textureAvatar = B.Add<UITexture>(item, "texture_avatar", 0, 10);
        row.labelPosition = B.Label(item, "label_position", -45, 30, "");
        row.labelName = B.Label(item, "label_name", 0, -25, "");
        row.labelScore = B.Label(item, "label_score", 0, -40, "");
    }

    static UIButton TabButton(GameObject parent, string name, float x, string function)
    {
        var b = B.Button(parent, name, x, 55, 120, 36, parent, function).AddComponent<UIButton>();
        // The button tweens its own object.
        b.tweenTarget = b.gameObject;
        return b;
    }
}
