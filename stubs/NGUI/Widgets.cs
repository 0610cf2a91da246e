// Stand-in for NGUI 2's widgets (UIWidget, UISprite, UISlicedSprite, UILabel, UITexture, UIFont, UIAtlas, UISpriteAnimation): they hold their values, nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Material mMat;
    [SerializeField] protected int mDepth;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    protected bool mChanged = true;

    public Color color { get { return mColor; } set { mColor = value; mChanged = true; } }
    public float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; color = c; } }
    public int depth { get { return mDepth; } set { mDepth = value; mChanged = true; } }
    public Pivot pivot { get { return mPivot; } set { mPivot = value; mChanged = true; } }
    public virtual Material material { get { return mMat; } set { mMat = value; mChanged = true; } }
    public Material materialEx { get { return material; } set { material = value; mChanged = true; } }
    public virtual Texture mainTexture { get { Material m = material; return m != null ? m.mainTexture : null; } }

    public virtual void MarkAsChanged() { mChanged = true; }
    /// <summary>
    /// In this stub the base does nothing. NGUI's UIWidget rounds the local position and scale to
    /// whole pixels.
    /// </summary>
    public virtual void MakePixelPerfect() { }
    public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols) { }
}

public class UISprite : UIWidget
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName = "";

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set
        {
            if (mAtlas == value) return;
            mAtlas = value;
            mChanged = true;
            if (string.IsNullOrEmpty(mSpriteName) && mAtlas != null && mAtlas.spriteList.Count > 0) mSpriteName = mAtlas.spriteList[0].name;
        }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set { if (mSpriteName != value) { mSpriteName = value ?? ""; mChanged = true; } }
    }

    public UIAtlas.Sprite sprite { get { return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null; } }

    public override Material material { get { return mAtlas != null ? mAtlas.spriteMaterial : null; } }

    public virtual void UpdateUVs(bool force) { if (force) mChanged = true; }

    /// <summary>
    /// outer is taken as pixels even when the atlas uses TexCoords, and the position is left as it
    /// is. NGUI's UISprite first converts texture coordinates to pixels using the texture size, and
    /// also rounds the position.
    /// </summary>
    public override void MakePixelPerfect()
    {
        UIAtlas.Sprite sp = sprite;
        if (sp != null && sp.outer.width > 0f && sp.outer.height > 0f)
            transform.localScale = new Vector3(sp.outer.width, sp.outer.height, 1f);
    }
}

public class UISlicedSprite : UISprite
{
    public override void MakePixelPerfect() { }
}

/// <summary>
/// Nothing is overridden here, so MakePixelPerfect is the empty base. NGUI's UILabel sets its scale
/// from the font size.
/// </summary>
public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline }

    [SerializeField] string mText = "";
    [SerializeField] UIFont mFont;
    [SerializeField] Effect mEffectStyle = Effect.None;

    public string text { get { return mText; } set { string v = value ?? ""; if (mText != v) { mText = v; mChanged = true; } } }
    public UIFont font { get { return mFont; } set { mFont = value; mChanged = true; } }
    public Effect effectStyle { get { return mEffectStyle; } set { mEffectStyle = value; mChanged = true; } }
}

public class UITexture : UIWidget
{
    public override void MakePixelPerfect()
    {
        Texture tex = mainTexture;
        if (tex != null) transform.localScale = new Vector3(tex.width, tex.height, 1f);
    }
}

public class UIFont : MonoBehaviour { }

public class UIAtlas : MonoBehaviour
{
    [System.Serializable]
    public class Sprite
    {
        public string name;
        public Rect outer = new Rect(0f, 0f, 1f, 1f);
        public Rect inner = new Rect(0f, 0f, 1f, 1f);
    }

    public enum Coordinates { Pixels, TexCoords }

    public Material spriteMaterial;
    public List<Sprite> spriteList = new List<Sprite>();
    public Coordinates coordinates = Coordinates.Pixels;

    public Texture texture { get { return spriteMaterial != null ? spriteMaterial.mainTexture : null; } }

    public Sprite GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name) || spriteList == null) return null;
        foreach (Sprite s in spriteList)
            if (s != null && s.name == name) return s;
        return null;
    }
}

public class UISpriteAnimation : MonoBehaviour
{
    [SerializeField] int mFPS = 30;
    [SerializeField] string mPrefix = "";
    [SerializeField] bool mLoop = true;

    UISprite mSprite;
    float mDelta;
    int mIndex;
    bool mActive = true;
    List<string> mSpriteNames = new List<string>();

    public int framesPerSecond { get { return mFPS; } set { mFPS = value; } }
    public bool loop { get { return mLoop; } set { mLoop = value; } }
    public bool isPlaying { get { return mActive; } }
    public string namePrefix { get { return mPrefix; } set { if (mPrefix != value) { mPrefix = value; Reinit(); } } }

    public UIAtlas AnimAtlas
    {
        set
        {
            if (mSprite == null) mSprite = GetComponent<UISprite>();
            if (mSprite != null) mSprite.atlas = value;
            Reinit();
            Restart();
        }
    }

    void Start() { Reinit(); }

    void Update()
    {
        if (!mActive || mSpriteNames.Count < 2 || mFPS <= 0) return;
        mDelta += Time.deltaTime;
        float rate = 1f / mFPS;
        if (rate >= mDelta) return;
        mDelta -= rate;
        if (++mIndex >= mSpriteNames.Count) { mIndex = 0; mActive = mLoop; }
        if (mActive) Show();
    }

    public void Reinit()
    {
        if (mSprite == null) mSprite = GetComponent<UISprite>();
        mSpriteNames.Clear();
        if (mSprite == null || mSprite.atlas == null) return;
        foreach (UIAtlas.Sprite s in mSprite.atlas.spriteList)
            if (string.IsNullOrEmpty(mPrefix) || s.name.StartsWith(mPrefix)) mSpriteNames.Add(s.name);
        mSpriteNames.Sort(System.StringComparer.Ordinal);
        if (mIndex >= mSpriteNames.Count) mIndex = 0;
    }

    public void Restart()
    {
        if (mSprite == null) Reinit();
        mActive = true;
        mIndex = 0;
        mDelta = 0f;
        if (mSprite != null && mSpriteNames.Count > 0) Show();
    }

    void Show()
    {
        mSprite.spriteName = mSpriteNames[mIndex];
        mSprite.MakePixelPerfect();
    }
}
