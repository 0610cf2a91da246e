// Stand-in for NGUI 2's UICamera: the host's Click/Touch/Drag play the touches a UI camera would deliver to the collider that was hit.
using System;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public GameObject current;
        public GameObject pressed;
    }

    public static MouseOrTouch currentTouch;
    public static Camera currentCamera;

    public static bool Click(GameObject go, out string why)
    {
        if (!Press(go, ColliderCenter(go), out why)) return false;
        Release(go, true);
        return true;
    }

    public static bool Touch(GameObject go, Vector2 localPos, out string why)
    {
        if (!Press(go, localPos, out why)) return false;
        Release(go, true);
        return true;
    }

    public static bool Drag(GameObject go, Vector2 delta, out string why)
    {
        if (!Press(go, ColliderCenter(go), out why)) return false;
        const int steps = 5;
        Vector2 step = new Vector2(delta.x / steps, delta.y / steps);
        for (int i = 0; i < steps && go != null; i++)
        {
            EngineLoop.Step();
            if (go == null) break;
            currentTouch.delta = step;
            currentTouch.pos += step;
            currentTouch.totalDelta += step;
            go.SendMessage("OnDrag", step, SendMessageOptions.DontRequireReceiver);
        }
        if (go != null) Release(go, false);
        return true;
    }

    static bool Press(GameObject go, Vector2 localPos, out string why)
    {
        why = null;
        if (go == null) { why = "no such object"; return false; }
        if (!go.activeInHierarchy) { why = go.name + " is not active"; return false; }
        Collider col = go.GetComponent<Collider>();
        if (col == null) { why = go.name + " has no collider"; return false; }
        if (!col.enabled) { why = go.name + "'s collider is disabled"; return false; }
        if (col.isTrigger) { why = go.name + "'s collider is a trigger"; return false; }
        Vector3 world = go.transform.TransformPoint(new Vector3(localPos.x, localPos.y, FrontZ(col)));
        GameObject blocker = Blocker(go, world);
        if (blocker != null) { why = go.name + " is covered by " + blocker.name; return false; }

        currentCamera = FindCamera();
        Vector3 screen = currentCamera != null ? currentCamera.WorldToScreenPoint(world) : world;
        currentTouch = new MouseOrTouch { pos = new Vector2(screen.x, screen.y), current = go, pressed = go };
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        return true;
    }

    /// <summary>
    /// Release sends only OnPress(false) and, on a click, OnClick. NGUI's UICamera also sends
    /// OnSelect on press and OnDrop to the object under the touch when a drag ends; no handler gets
    /// those here.
    /// </summary>
    static void Release(GameObject go, bool click)
    {
        currentTouch.delta = Vector2.zero;
        if (go != null) go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        if (click && go != null) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }

    static Vector2 ColliderCenter(GameObject go)
    {
        BoxCollider box = go != null ? go.GetComponent<BoxCollider>() : null;
        return box != null ? new Vector2(box.center.x, box.center.y) : Vector2.zero;
    }

    static float FrontZ(Collider col)
    {
        BoxCollider box = col as BoxCollider;
        return box != null ? box.center.z - box.size.z * 0.5f : 0f;
    }

    // The nearest other active, enabled, non-trigger box collider whose box covers the point, in front of it.
    static GameObject Blocker(GameObject go, Vector3 world)
    {
        GameObject best = null;
        float bestZ = world.z - 1e-6f;
        foreach (GameObject o in EngineLoop.AllObjects())
        {
            if (o == null || o == go || !o.activeInHierarchy) continue;
            BoxCollider box = o.GetComponent<BoxCollider>();
            if (box == null || !box.enabled || box.isTrigger) continue;
            Vector3 p = o.transform.InverseTransformPoint(world);
            if (Math.Abs(p.x - box.center.x) > box.size.x * 0.5f || Math.Abs(p.y - box.center.y) > box.size.y * 0.5f) continue;
            float z = o.transform.TransformPoint(new Vector3(p.x, p.y, FrontZ(box))).z;
            if (z < bestZ) { bestZ = z; best = o; }
        }
        return best;
    }

    internal static Camera FindCamera()
    {
        foreach (UnityEngine.Object o in FindSceneObjectsOfType(typeof(UICamera)))
        {
            UICamera uc = o as UICamera;
            Camera cam = uc != null && uc.enabled ? uc.GetComponent<Camera>() : null;
            if (cam != null) return cam;
        }
        return Camera.main;
    }
}
