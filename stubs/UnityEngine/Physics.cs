// Stand-in for UnityEngine's physics and camera: colliders, a falling Rigidbody, trigger messages, RaycastAll, an identity Camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal bool ContainsWorldPoint(Vector3 p)
        {
            Vector3 d = transform.InverseTransformPoint(p) - center;
            return Math.Abs(d.x) <= size.x / 2 && Math.Abs(d.y) <= size.y / 2 && (size.z == 0 || Math.Abs(d.z) <= size.z / 2);
        }

        internal bool Raycast(Ray ray, out float distance)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { size.x / 2, size.y / 2, size.z / 2 };
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f) { if (Math.Abs(os[i]) > hs[i]) return false; continue; }
                float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near > far || far < 0) return false;
            // A ray whose origin lies inside the box hits at distance zero, whereas Unity's
            // raycasts skip colliders that contain their origin.
            distance = Math.Max(near, 0) * ray.direction.magnitude;
            return true;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 center { get; set; }
        internal virtual Vector2 HalfExtents => Vector2.zero;
        internal virtual float Radius => -1;
        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 HalfExtents { get { var s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override float Radius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal override Vector2 HalfExtents => new Vector2(Radius, Radius);
    }

    public class Rigidbody : Component
    {
        bool sleeping;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1f;
        public Vector3 velocity { get; set; }
        public void Sleep() { sleeping = true; velocity = Vector3.zero; }
        public void WakeUp() => sleeping = false;
        public bool IsSleeping() => sleeping;
        internal bool Moves => !sleeping && useGravity && !isKinematic && !destroyed && gameObject.activeInHierarchy;
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 origin { get; set; }
        /// <summary>
        /// Setting direction keeps the vector as given, while Unity normalises it on set.
        /// </summary>
        public Vector3 direction { get; set; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        public static RaycastHit[] RaycastAll(Ray ray) => RaycastAll(ray, float.PositiveInfinity);
        public static RaycastHit[] RaycastAll(Ray ray, float distance)
        {
            var hits = new List<RaycastHit>();
            // Only box colliders are hit, triggers included, and no layer mask is taken.
            foreach (var box in Colliders().OfType<BoxCollider>())
                if (box.Raycast(ray, out float d) && d <= distance)
                    hits.Add(new RaycastHit { collider = box, distance = d, point = ray.GetPoint(d) });
            return hits.ToArray();
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = RaycastAll(ray).OrderBy(h => h.distance).FirstOrDefault();
            return hitInfo.collider != null;
        }

        static IEnumerable<Collider> Colliders() =>
            Engine.SceneObjects().SelectMany(g => g.components).OfType<Collider>().Where(c => c.Live).ToList();

        // One physics step: gravity moves awake bodies; a body inside a trigger box sends OnTriggerStay(its collider) to the trigger's object
        // and OnTriggerStay(trigger) to itself; overlapping 2D colliders (one a trigger) get OnTriggerEnter2D/Stay2D/Exit2D.
        internal static void Step()
        {
            float dt = EngineLoop.FrameTime;
            var bodies = Engine.SceneObjects().SelectMany(g => g.components).OfType<Rigidbody>().Where(r => !r.destroyed && r.gameObject.activeInHierarchy).ToList();
            foreach (var rb in bodies.Where(r => r.Moves))
            {
                rb.velocity += gravity * dt;
                rb.transform.position += rb.velocity * dt;
            }
            var triggers = Colliders().OfType<BoxCollider>().Where(c => c.isTrigger).ToList();
            foreach (var rb in bodies)
            {
                var own = rb.GetComponent<Collider>();
                if (own == null || !own.Live) continue;
                // 3D triggers only get OnTriggerStay, never Enter or Exit, and a hit is the body's
                // position inside the box, not Unity's volume overlap.
                foreach (var trigger in triggers)
                    if (trigger.gameObject != rb.gameObject && trigger.Live && own.Live && trigger.ContainsWorldPoint(rb.transform.position))
                    {
                        trigger.gameObject.SendMessage("OnTriggerStay", own, SendMessageOptions.DontRequireReceiver);
                        rb.gameObject.SendMessage("OnTriggerStay", trigger, SendMessageOptions.DontRequireReceiver);
                    }
            }
            Step2D();
        }

        static void Step2D()
        {
            var all = Engine.SceneObjects().SelectMany(g => g.components).OfType<Collider2D>().Where(c => c.Live).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if ((all[i].isTrigger || all[j].isTrigger) && all[i].gameObject != all[j].gameObject && Overlap(all[i], all[j]))
                        now.Add((all[i], all[j]));
            foreach (var (a, b) in now)
            {
                if (!touching.Contains((a, b))) Send2D(a, b, "OnTriggerEnter2D");
                Send2D(a, b, "OnTriggerStay2D");
            }
            foreach (var (a, b) in touching.Where(p => !now.Contains(p)).ToList())
                if (!a.destroyed && !b.destroyed) Send2D(a, b, "OnTriggerExit2D");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Send2D(Collider2D a, Collider2D b, string message)
        {
            if (a.Live) a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
            if (b.Live) b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector2 pa = a.transform.TransformPoint(a.center), pb = b.transform.TransformPoint(b.center);
            if (a.Radius >= 0 && b.Radius >= 0) return (pa - pb).magnitude <= a.Radius + b.Radius;
            Vector2 ha = a.HalfExtents, hb = b.HalfExtents;
            return Math.Abs(pa.x - pb.x) <= ha.x + hb.x && Math.Abs(pa.y - pb.y) <= ha.y + hb.y;
        }

        internal static void Clear() => touching.Clear();
    }

    // Screen space is world space here: WorldToScreenPoint and ScreenToWorldPoint are the identity, rays point along +z.
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                var cams = Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Camera>().Where(c => c.enabled && !c.destroyed).ToList();
                // Unity returns null when no enabled camera is tagged MainCamera; this stub falls
                // back to any camera, or creates one.
                return cams.FirstOrDefault(c => c.gameObject.tag == "MainCamera") ?? cams.FirstOrDefault()
                    ?? new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            }
        }
        public static Camera mainCamera => main;

        public Vector3 WorldToScreenPoint(Vector3 position) => position;
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
        public Ray ScreenPointToRay(Vector3 position) => new Ray(new Vector3(position.x, position.y, -10000f), Vector3.forward);
    }
}
