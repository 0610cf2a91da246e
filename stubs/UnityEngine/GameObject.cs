// Stand-in for UnityEngine.GameObject: components, activation, tags, Find, SendMessage, hierarchy cloning.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool isAsset;
        internal bool activeSelfFlag = true;
        string objectTag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            base.name = name;
            isAsset = Engine.assetMode > 0;
            var t = new Transform();
            t.gameObject = this;
            this.components.Add(t);
            Engine.Register(this);
            foreach (var type in components) AddComponent(type);
        }

        public Transform transform => (Transform)components[0];
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which reports an error for a tag
        /// that is not defined in the project.
        /// </summary>
        public string tag { get => objectTag; set => objectTag = value; }
        public int layer { get; set; }
        public bool CompareTag(string t) => objectTag == t;

        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfFlag) return false;
                return true;
            }
        }
        public bool active { get => activeInHierarchy; set => SetActive(value); }
        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            Engine.ChangeActivation(this, () => activeSelfFlag = value);
        }
        public void SetActiveRecursively(bool state) =>
            Engine.ChangeActivation(this, () => { foreach (var g in Engine.Subtree(this)) g.activeSelfFlag = state; });

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb && !isAsset)
            {
                Engine.behaviours.Add(mb);
                if (activeInHierarchy) Engine.AwakeAndEnable(mb);
            }
            return c;
        }

        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() where T : Component => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public Component[] GetComponents(Type type) => Typed(components.Where(c => !c.destroyed && type.IsInstanceOfType(c)), type);

        public T GetComponentInChildren<T>() where T : Component => (T)GetComponentInChildren(typeof(T));
        public Component GetComponentInChildren(Type type) =>
            Engine.Subtree(this, false).SelectMany(g => g.components).FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponentsInChildren<T>() where T : Component => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component =>
            Engine.Subtree(this, includeInactive).SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) =>
            Typed(Engine.Subtree(this, includeInactive).SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)), type);

        static Component[] Typed(IEnumerable<Component> items, Type type)
        {
            var list = items.ToList();
            var array = (Component[])Array.CreateInstance(type, list.Count);
            for (int i = 0; i < list.Count; i++) array[i] = list[i];
            return array;
        }

        public Collider collider => GetComponent<Collider>();
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public AudioSource audio => GetComponent<AudioSource>();
        public Camera camera => GetComponent<Camera>();

        public void SendMessage(string methodName) => Engine.SendMessage(this, methodName, false, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => Engine.SendMessage(this, methodName, true, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => Engine.SendMessage(this, methodName, false, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Engine.SendMessage(this, methodName, true, value, options);
        /// <summary>
        /// The options argument is ignored here. Every object is sent the message with
        /// DontRequireReceiver, so no missing-receiver error is ever logged. Unity logs one under
        /// RequireReceiver when nothing in the hierarchy receives the message.
        /// </summary>
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var g in Engine.Subtree(this, false).ToList())
                Engine.SendMessage(g, methodName, value != null, value, SendMessageOptions.DontRequireReceiver);
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            foreach (var g in Engine.SceneObjects())
            {
                if (g.name != parts[parts.Length - 1] || !g.activeInHierarchy) continue;
                Transform t = g.transform;
                int i = parts.Length - 2;
                for (; i >= 0; i--)
                {
                    t = t.parent;
                    if (t == null || t.name != parts[i]) break;
                }
                if (i < 0 && (!rooted || t.parent == null)) return g;
            }
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.SceneObjects().Where(g => g.objectTag == tag && g.activeInHierarchy).ToArray();
        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        internal override Object CloneObject() => CloneHierarchy(this, new Dictionary<object, object>());

        // Clones the hierarchy under root: objects first (so references can be remapped), then fields, then Awake/OnEnable.
        internal static GameObject CloneHierarchy(GameObject root, Dictionary<object, object> map)
        {
            var sources = Engine.Subtree(root).ToList();
            foreach (var src in sources)
            {
                var dst = new GameObject(src == root ? src.name + "(Clone)" : src.name) { activeSelfFlag = src.activeSelfFlag, objectTag = src.objectTag, layer = src.layer };
                map[src] = dst;
                map[src.transform] = dst.transform;
                foreach (var c in src.components.Skip(1).Where(c => !c.destroyed))
                {
                    var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                    cc.gameObject = dst;
                    dst.components.Add(cc);
                    map[c] = cc;
                }
            }
            foreach (var src in sources)
            {
                var dst = (GameObject)map[src];
                Transform st = src.transform, dt = dst.transform;
                if (src == root)
                {
                    dt.localPosition = st.position;
                    dt.localRotation = st.rotation;
                }
                else
                {
                    dt.SetParentRaw(((GameObject)map[src.transform.parent.gameObject]).transform);
                    dt.localPosition = st.localPosition;
                    dt.localRotation = st.localRotation;
                }
                dt.CopyEulerHint(st);
                dt.localScale = st.localScale;
                foreach (var c in src.components.Skip(1).Where(c => !c.destroyed))
                    CopyFields(c, map[c], typeof(Component), map, 0);
            }
            var clone = (GameObject)map[root];
            if (!clone.isAsset)
            {
                foreach (var src in sources)
                    foreach (var c in ((GameObject)map[src]).components)
                        if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
                Engine.ActivateSubtree(clone);
            }
            return clone;
        }
    }
}
