// Stand-in for UnityEngine.Object (destroyed objects == null, Destroy/Instantiate/Find statics) and Unity's attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal bool dontDestroyOnLoad;

        public virtual string name { get => objectName; set => objectName = value; }

        public static bool operator ==(Object a, Object b)
        {
            if (a is null) return b is null || b.destroyed;
            if (b is null) return a.destroyed;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object o) => ReferenceEquals(this, o) || (o is null && destroyed);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            Engine.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            Engine.DestroyNow(obj);
        }
        public static void DontDestroyOnLoad(Object obj)
        {
            if (obj is null) return;
            if (obj is Component c) c.gameObject.dontDestroyOnLoad = true;
            obj.dontDestroyOnLoad = true;
        }

        public static Object Instantiate(Object original)
        {
            if (original is null || original.destroyed) throw new ArgumentException("The thing you want to instantiate is null.");
            return original.CloneObject();
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object clone = Instantiate(original);
            Transform t = clone is GameObject g ? g.transform : (clone as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return clone;
        }

        public static Object[] FindSceneObjectsOfType(Type type) => FindObjectsOfType(type);
        public static Object[] FindObjectsOfType(Type type)
        {
            IEnumerable<Object> found = typeof(GameObject).IsAssignableFrom(type)
                ? Engine.SceneObjects().Where(g => g.activeInHierarchy)
                : Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c));
            var list = found.ToList();
            var array = Array.CreateInstance(type, list.Count);
            for (int i = 0; i < list.Count; i++) array.SetValue(list[i], i);
            return (Object[])array;
        }
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();

        internal virtual Object CloneObject()
        {
            var clone = (Object)MemberwiseClone();
            clone.name = name + "(Clone)";
            return clone;
        }

        // Unity's serialisation rule for Instantiate: public or [SerializeField] fields of serialisable types (Objects, values,
        // strings, one-dimensional arrays, List<T>, [Serializable] classes). In the stand-ins (this assembly: engine, NGUI, SDKs) private
        // fields count as serialised too. Other fields keep the value the clone's constructor gave them.
        internal static void CopyFields(object src, object dst, Type stopAt, Dictionary<object, object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && t != stopAt && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    bool stub = f.DeclaringType.Assembly == typeof(Object).Assembly;
                    if (!stub && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    object v = f.GetValue(src);
                    if (v != null && !Serialisable(v.GetType())) continue;
                    f.SetValue(dst, CloneValue(v, map, depth));
                }
        }

        /// <summary>
        /// Any value type and any one-dimensional array pass here, whatever their element type,
        /// while Unity serialises only primitives, enums, its own structs and [Serializable]
        /// structs, and no nested arrays.
        /// </summary>
        static bool Serialisable(Type t) =>
            typeof(Object).IsAssignableFrom(t) || t.IsValueType || t == typeof(string) || (t.IsArray && t.GetArrayRank() == 1)
            || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || IsUserSerializable(t);

        static bool IsUserSerializable(Type t) =>
            t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");

        static object CloneValue(object v, Dictionary<object, object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map, depth), i);
                    return na;
            }
            Type t = v.GetType();
            if (t.IsValueType) return v;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(CloneValue(e, map, depth));
                return nl;
            }
            // Nesting is cut off after eight levels, and deeper instances are shared with the
            // original rather than copied; Unity's serialisation depth limit is ten.
            if (IsUserSerializable(t) && depth < 8)
            {
                object c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, c, typeof(object), map, depth + 1);
                return c;
            }
            return v;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
    }
}
