using UnityEngine;

/// <summary>
/// One mark cell of a reel. It draws its mark from the current theme's marks atlas.
/// </summary>
public class UIBarabanSprite : MonoBehaviour {
    public UISprite sprite;
    public MarkInfo mark;

    void Awake() {
        sprite = gameObject.AddComponent<UISprite>();
        UIAtlas atlas = ResourcesDownloader.GetFromCache(ThemeManager.ThemeAtlasName) as UIAtlas;
        if (atlas != null) sprite.atlas = atlas;
        sprite.depth = 5;
    }

    public void SetMark(MarkInfo mark) {
        if (this.mark == mark) return;
        this.mark = mark;
        sprite.spriteName = mark.spriteName;
    }
}
