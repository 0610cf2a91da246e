// Stand-in for NGUI 2's helpers: NGUITools (AddChild/AddWidget/AddSprite), NGUIMath.ConvertToTexCoords and BetterList<T> (with the project's AddRange).
using System;
using UnityEngine;

public static class NGUITools
{
    public static T AddChild<T>(GameObject parent) where T : Component
    {
        string name = typeof(T).Name;
        GameObject go = new GameObject(name.StartsWith("UI") ? name.Substring(2) : name);
        if (parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localEulerAngles = Vector3.zero;
            t.localScale = Vector3.one;
        }
        return go.AddComponent<T>();
    }

    public static T AddWidget<T>(GameObject go) where T : UIWidget
    {
        int depth = -1;
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true)) depth = Math.Max(depth, w.depth);
        T widget = AddChild<T>(go);
        widget.depth = depth + 1;
        widget.transform.localScale = new Vector3(100f, 100f, 1f);
        return widget;
    }

    public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
    {
        UIAtlas.Sprite sp = atlas != null ? atlas.GetSprite(spriteName) : null;
        UISprite sprite = (sp == null || sp.inner.Equals(sp.outer)) ? AddWidget<UISprite>(go) : AddWidget<UISlicedSprite>(go);
        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
        return sprite;
    }
}

public static class NGUIMath
{
    public static Rect ConvertToTexCoords(Rect rect, int width, int height)
    {
        if (width == 0 || height == 0) return rect;
        return new Rect(rect.xMin / width, 1f - rect.yMax / height, rect.width / width, rect.height / height);
    }
}

public class BetterList<T>
{
    public T[] buffer;
    public int size;

    public T this[int i] { get { return buffer[i]; } set { buffer[i] = value; } }

    public void Add(T item)
    {
        if (buffer == null || size == buffer.Length) Array.Resize(ref buffer, buffer == null ? 32 : buffer.Length * 2);
        buffer[size++] = item;
    }

    public void AddRange(T[] items) { foreach (T item in items) Add(item); }

    public void Clear() { size = 0; }

    public T[] ToArray()
    {
        T[] result = new T[size];
        if (size > 0) Array.Copy(buffer, result, size);
        return result;
    }
}
