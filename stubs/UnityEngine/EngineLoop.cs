// Stand-in for the Unity player loop: EngineLoop is the host's handle; Engine keeps the scene, lifecycle, messages and destroys.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// Every frame advances simulated time by exactly one thirtieth of a second, whereas
        /// Unity's frame time follows the real clock. Time.time is worked out from the frame count,
        /// so 30 frames make one second.
        /// </summary>
        public const float FrameTime = 1f / 30f;
        public static event Action<string> Output;
        public static void Report(string line) => Output?.Invoke(line);
        public static void Step() => Engine.Step();
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-3);
            for (int i = 0; i < frames; i++) Step();
        }
        public static void Quit()
        {
            foreach (var mb in Engine.behaviours.ToList())
                if (!mb.destroyed && mb.awoken && mb.gameObject.activeInHierarchy) Engine.Invoke(mb, "OnApplicationQuit");
        }
        public static void Reset() => Engine.Reset();
        public static IEnumerable<GameObject> AllObjects() => Engine.SceneObjects().ToList();
    }

    internal static class Engine
    {
        internal static int assetMode;
        internal static int frame;
        internal static bool inStep;
        static readonly List<GameObject> scene = new List<GameObject>();
        static readonly List<GameObject> assets = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        internal static void Register(GameObject g) => (g.isAsset ? assets : scene).Add(g);
        internal static IEnumerable<GameObject> SceneObjects() => scene;

        internal static IEnumerable<GameObject> Subtree(GameObject root, bool includeInactive = true)
        {
            if (!includeInactive && !root.activeInHierarchy) yield break;
            var stack = new Stack<Transform>();
            stack.Push(root.transform);
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                if (!includeInactive && !t.gameObject.activeSelfFlag) continue;
                yield return t.gameObject;
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
        }

        internal static void Step()
        {
            inStep = true;
            try
            {
                Input.BeginFrame();
                foreach (var mb in behaviours.ToList())
                    if (!mb.started && Live(mb)) { mb.started = true; Invoke(mb, "Start"); }
                foreach (var mb in behaviours.ToList())
                    if (mb.started && Live(mb)) Invoke(mb, "Update");
                RunCoroutines();
                // Physics advances once per frame here, after Update and the coroutines and before
                // LateUpdate. Unity runs its fixed-timestep physics before Update.
                Physics.Step();
                foreach (var mb in behaviours.ToList())
                    if (mb.started && Live(mb)) Invoke(mb, "LateUpdate");
                ProcessDestroys();
            }
            finally
            {
                frame++;
                Input.EndFrame();
                inStep = false;
            }
        }

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy;

        internal static void Reset()
        {
            foreach (var g in scene.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            while (scene.Count > 0) DestroyNow(scene[0]);  // what an OnDestroy above spawned (e.g. a window's answer loading a screen)
            foreach (var g in assets) { g.destroyed = true; g.components.ForEach(c => c.destroyed = true); }
            scene.Clear(); assets.Clear(); behaviours.Clear(); coroutines.Clear(); pendingDestroys.Clear();
            assetMode = 0;
            frame = 0;
            Resources.Clear();
            PlayerPrefs.Reload();
            Input.Clear();
            Physics.Clear();
        }

        // Lifecycle

        internal static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Invoke(mb, "Awake"); }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Invoke(mb, "OnEnable");
        }

        internal static void ActivateSubtree(GameObject root)
        {
            foreach (var g in Subtree(root, false).ToList())
                foreach (var c in g.components.ToList())
                    if (c is MonoBehaviour mb && !mb.destroyed && !mb.awoken && g.activeInHierarchy) AwakeAndEnable(mb);
        }

        internal static void ChangeActivation(GameObject root, Action change)
        {
            if (root.isAsset) { change(); return; }
            var before = new HashSet<GameObject>(Subtree(root, false));
            change();
            foreach (var g in Subtree(root).ToList())
            {
                bool now = g.activeInHierarchy;
                if (now == before.Contains(g)) continue;
                foreach (var c in g.components.ToList())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    if (now) AwakeAndEnable(mb);
                    else if (mb.awoken && mb.enabled) Invoke(mb, "OnDisable");
                }
            }
        }

        // Destroy

        internal static void ScheduleDestroy(Object o, float delay) => pendingDestroys.Add(new KeyValuePair<Object, float>(o, Time.time + delay));

        static void ProcessDestroys()
        {
            float now = Time.time;
            while (true)
            {
                var due = pendingDestroys.Where(p => p.Value <= now).Select(p => p.Key).ToList();
                if (due.Count == 0) break;
                pendingDestroys.RemoveAll(p => p.Value <= now);
                foreach (var o in due) DestroyNow(o);
            }
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                var all = Subtree(g).ToList();
                var enabled = all.Where(x => x.activeInHierarchy).SelectMany(x => x.components).OfType<MonoBehaviour>()
                    .Where(mb => mb.awoken && mb.enabled && !mb.destroyed).ToList();
                foreach (var mb in enabled) Invoke(mb, "OnDisable");
                foreach (var mb in all.SelectMany(x => x.components).OfType<MonoBehaviour>().Where(mb => mb.awoken && !mb.destroyed).ToList())
                    Invoke(mb, "OnDestroy");
                foreach (var x in all)
                {
                    x.destroyed = true;
                    x.components.ForEach(c => c.destroyed = true);
                    (x.isAsset ? assets : scene).Remove(x);
                }
                g.transform.SetParentRaw(null);
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.enabled && c.gameObject.activeInHierarchy) Invoke(mb, "OnDisable");
                    Invoke(mb, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        // Messages: methods found by name on the most-derived type first, any access level, 0 or 1 parameter.

        static MethodInfo[] Methods(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && !m.GetParameters().Any(p => p.ParameterType.IsByRef))
                        list.Add(m);
            return methodCache[(type, name)] = list.ToArray();
        }

        internal static MethodInfo FindMethod(Type type, string name, bool hasArg, object arg)
        {
            var list = Methods(type, name);
            var zero = list.FirstOrDefault(m => m.GetParameters().Length == 0);
            var one = list.FirstOrDefault(m => m.GetParameters().Length == 1 && Accepts(m.GetParameters()[0].ParameterType, arg));
            return hasArg ? one ?? zero : zero ?? one;
        }

        static bool Accepts(Type p, object arg) =>
            arg == null ? true : p.IsInstanceOfType(arg) || (arg is IConvertible && (p.IsPrimitive || p == typeof(string)));

        static object[] Args(MethodInfo m, object arg)
        {
            var ps = m.GetParameters();
            if (ps.Length == 0) return null;
            Type p = ps[0].ParameterType;
            if (arg == null) return new[] { p.IsValueType ? Activator.CreateInstance(p) : null };
            if (p.IsInstanceOfType(arg)) return new[] { arg };
            try { return new[] { Convert.ChangeType(arg, p, System.Globalization.CultureInfo.InvariantCulture) }; }
            catch (Exception) { return new[] { p.IsValueType ? Activator.CreateInstance(p) : null }; }
        }

        internal static void Invoke(MonoBehaviour mb, string name)
        {
            var m = Methods(mb.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m != null) Call(mb, m, null);
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void SendMessage(GameObject g, string name, bool hasArg, object value, SendMessageOptions options)
        {
            bool received = false;
            if (g.activeInHierarchy)
                foreach (var c in g.components.ToList())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    var m = FindMethod(mb.GetType(), name, hasArg, value);
                    if (m == null) continue;
                    received = true;
                    Call(mb, m, Args(m, value));
                }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, System.Collections.IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine, methodName);
            coroutines.Add(co);
            co.Advance();
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines)
                if (ReferenceEquals(co.owner, owner) && which(co)) co.done = true;
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (co.Ready) co.Advance();
            }
            coroutines.RemoveAll(c => c.done);
        }
    }
}
