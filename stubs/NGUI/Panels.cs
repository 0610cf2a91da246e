// Stand-in for NGUI 2's layout and scrolling scripts: UIPanel, UIRoot, UIAnchor, UIGrid, UIDraggablePanel, UIDragObject, SpringPanel (project members included).
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public Vector4 clipRange;

    public void SetPanelPositionX(float x, float clipX)
    {
        Vector3 p = transform.localPosition;
        p.x = x;
        transform.localPosition = p;
        Vector4 cr = clipRange;
        cr.x = clipX;
        clipRange = cr;
    }

    internal void MoveRelative(Vector3 offset)
    {
        transform.localPosition += offset;
        Vector4 cr = clipRange;
        cr.x -= offset.x;
        cr.y -= offset.y;
        clipRange = cr;
    }
}

/// <summary>
/// UIRoot has an empty body in this stub, so nothing rescales the UI root; NGUI's UIRoot sets its
/// transform's scale from the screen height.
/// </summary>
public class UIRoot : MonoBehaviour { }

public class UIAnchor : MonoBehaviour
{
    public static Vector3 CalcPosition(Vector3 screenPos)
    {
        Camera cam = UICamera.FindCamera();
        return cam != null ? cam.ScreenToWorldPoint(screenPos) : screenPos;
    }
}

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool repositionNow;
    public bool sorted;
    public bool hideInactive = true;

    bool mStarted;

    void Start() { mStarted = true; Reposition(); }

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    public void Reposition()
    {
        if (!mStarted) { repositionNow = true; return; }
        List<Transform> list = new List<Transform>();
        foreach (Transform t in transform)
            if (t != null && (!hideInactive || t.gameObject.activeInHierarchy)) list.Add(t);
        if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        int x = 0, y = 0;
        foreach (Transform t in list)
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
    }
}

public class UIDraggablePanel : MonoBehaviour
{
    public Vector3 scale = Vector3.one;
    UIPanel mPanelCache;

    public UIPanel mPanel { get { if (mPanelCache == null) mPanelCache = GetComponent<UIPanel>(); return mPanelCache; } }

    void OnPress(bool pressed)
    {
        SpringPanel sp = GetComponent<SpringPanel>();
        if (pressed && sp != null) sp.enabled = false;
    }

    /// <summary>
    /// This moves the panel straight by the delta times scale and stops when the touch ends. NGUI's
    /// UIDraggablePanel also carries momentum after release and springs its contents back inside
    /// the panel's clip bounds; this stub does neither.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
        Vector3 offset = new Vector3(delta.x * scale.x, delta.y * scale.y, 0f);
        if (mPanel != null) mPanel.MoveRelative(offset);
        else transform.localPosition += offset;
    }
}

public class UIDragObject : MonoBehaviour
{
    public Transform target;
    public Vector3 scale = Vector3.one;

    void OnDrag(Vector2 delta)
    {
        if (enabled && target != null) target.localPosition += new Vector3(delta.x * scale.x, delta.y * scale.y, 0f);
    }
}

public class SpringPanel : MonoBehaviour
{
    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public GameObject eventResiever;
    public string callWhenFinished;

    float mThreshold;

    void Update()
    {
        Transform t = transform;
        if (mThreshold == 0f) mThreshold = (target - t.localPosition).magnitude * 0.005f;
        Vector3 before = t.localPosition;
        Vector3 after = before + (target - before) * SpringLerp(strength, Time.deltaTime);
        bool finished = false;
        if (mThreshold >= (after - target).magnitude) { after = target; enabled = false; finished = true; }
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null) panel.MoveRelative(after - before);
        else t.localPosition = after;
        if (finished && eventResiever != null && !string.IsNullOrEmpty(callWhenFinished))
            eventResiever.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
    }

    static float SpringLerp(float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        int ms = (int)MathF.Round(deltaTime * 1000f);
        float step = 0.001f * strength, cumulative = 0f;
        for (int i = 0; i < ms; i++) cumulative += (1f - cumulative) * step;
        return cumulative;
    }

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.eventResiever = null;
        sp.callWhenFinished = null;
        sp.mThreshold = 0f;
        sp.enabled = true;
        return sp;
    }
}
