// Small builders for scene objects and prefabs: NGUI units (1 = 1 pixel), 960x640 screen, z < 0 is nearer the camera.
using UnityEngine;

static class B
{
    /// <summary>
    /// The position is local, so it is relative to the parent when one is given and to the world
    /// otherwise.
    /// </summary>
    public static GameObject Obj(GameObject parent, string name, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        // Setting transform.parent keeps the world transform, which can change the local scale;
        // scale is reset to one afterwards so a child never inherits an odd scale from this step.
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        go.transform.localScale = Vector3.one;
        return go;
    }

    /// <summary>
    /// Shorthand for a new child object carrying one component of type T, returned so its fields
    /// can be set at once.
    /// </summary>
    public static T Add<T>(GameObject parent, string name, float x = 0, float y = 0, float z = 0) where T : Component =>
        Obj(parent, name, x, y, z).AddComponent<T>();

    public static BoxCollider Box(GameObject go, float w, float h, float cx = 0, float cy = 0, float cz = 0)
    {
        var c = go.AddComponent<BoxCollider>();
        // Only width and height vary; depth is always 1, and the centre offset defaults to the
        // object's origin.
        c.size = new Vector3(w, h, 1);
        c.center = new Vector3(cx, cy, cz);
        return c;
    }

    // A button: sprite, collider and a UIButtonMessage that sends `function` to `target` on click.
    public static GameObject Button(GameObject parent, string name, float x, float y, float w, float h, GameObject target, string function, string sprite = null)
    {
        var go = Obj(parent, name, x, y);
        // With no sprite given, the sprite name is the object's own name, so a button named
        // button_map shows the sprite button_map.
        go.AddComponent<UISprite>().spriteName = sprite ?? name;
        Box(go, w, h);
        // The click is turned into a message named by function, sent to target.
        var m = go.AddComponent<UIButtonMessage>();
        m.target = target;
        m.functionName = function;
        return go;
    }

    public static UILabel Label(GameObject parent, string name, float x, float y, string text, string key = null)
    {
        var l = Add<UILabel>(parent, name, x, y);
        l.text = text;
        // Only a key adds UILocalize; without one the text stays as given.
        if (key != null) l.gameObject.AddComponent<UILocalize>().key = key;
        return l;
    }

    public static UISprite Sprite(GameObject parent, string name, float x, float y, string sprite, float z = 0)
    {
        // z defaults to 0; callers pass 1 to put a sprite behind its siblings or -1 to put it in
        // front.
        var s = Add<UISprite>(parent, name, x, y, z);
        s.spriteName = sprite;
        return s;
    }

    // A background texture whose loader hides the loading overlay once the texture arrives.
    public static UITexture Background(GameObject parent, string name, string texture, float x = 0, float y = 0, float z = 4)
    {
        // A default z of 4 places the texture behind the usual z 0 widgets.
        var t = Add<UITexture>(parent, name, x, y, z);
        var loader = t.gameObject.AddComponent<SlotTextureLoader>();
        loader.texture_name = texture;
        loader.use_transition = true;
        return t;
    }
}
