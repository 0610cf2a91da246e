// Stand-in for UnityEngine's AndroidJava* bridge (Java class "a.b.C" = the C# class of that full name, by reflection) and Unity's Java UnityPlayer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        readonly string className;
        readonly Type type;
        readonly object instance;

        public AndroidJavaObject(string className, params object[] args) : this(className)
        {
            if (type == null) { Missing("class", "new"); return; }
            try { instance = Activator.CreateInstance(type, Unwrap(args)); }
            catch (Exception e) { Debug.Log("AndroidJavaObject " + className + ": cannot construct (" + (e.InnerException ?? e).Message + ")"); }
        }
        protected AndroidJavaObject(string className)
        {
            this.className = className;
            type = FindType(className);
        }
        internal AndroidJavaObject(object instance)
        {
            this.instance = instance;
            type = instance.GetType();
            className = type.FullName;
        }

        public void Call(string methodName, params object[] args) => Invoke(false, methodName, args);
        public T Call<T>(string methodName, params object[] args) => As<T>(Invoke(false, methodName, args));
        public void CallStatic(string methodName, params object[] args) => Invoke(true, methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => As<T>(Invoke(true, methodName, args));
        public T Get<T>(string fieldName) => As<T>(Member(false, fieldName, false, null));
        public void Set<T>(string fieldName, T val) => Member(false, fieldName, true, val);
        public T GetStatic<T>(string fieldName) => As<T>(Member(true, fieldName, false, null));
        public void SetStatic<T>(string fieldName, T val) => Member(true, fieldName, true, val);
        /// <summary>
        /// This holds no native reference, so it does nothing; Unity's version releases the Java
        /// object reference.
        /// </summary>
        public void Dispose() { }

        static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(x => x != null);
            if (t != null) types[name] = t;
            return t;
        }

        static object[] Unwrap(object[] args) => (args ?? new object[0]).Select(a => a is AndroidJavaObject j ? j.instance : a).ToArray();

        void Missing(string what, string member) => Debug.Log("AndroidJava " + className + ": " + what + " not found (" + member + ")");

        object Invoke(bool isStatic, string methodName, object[] args)
        {
            // A missing class or method is only logged and gives null or a default here, where
            // Unity throws an AndroidJavaException.
            if (type == null) { Missing("class", methodName); return null; }
            var values = Unwrap(args);
            var flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            foreach (var m in type.GetMethods(flags).Where(m => m.Name == methodName && m.GetParameters().Length == values.Length))
            {
                var ps = m.GetParameters();
                var converted = new object[values.Length];
                bool ok = true;
                for (int i = 0; i < values.Length && ok; i++) ok = TryConvert(values[i], ps[i].ParameterType, out converted[i]);
                if (!ok) continue;
                // An exception inside the called method is logged and gives null, while Unity
                // raises Java exceptions to the caller as AndroidJavaException.
                try { return m.Invoke(isStatic ? null : instance, converted); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
            }
            Missing("method", methodName);
            return null;
        }

        object Member(bool isStatic, string name, bool set, object value)
        {
            if (type == null) { Missing("class", name); return null; }
            var flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            object target = isStatic ? null : instance;
            if (type.GetField(name, flags) is FieldInfo f)
            {
                if (!set) return f.GetValue(target);
                if (TryConvert(value, f.FieldType, out var v)) f.SetValue(target, v);
                return null;
            }
            if (type.GetProperty(name, flags) is PropertyInfo p)
            {
                if (!set) return p.GetValue(target);
                if (TryConvert(value, p.PropertyType, out var v)) p.SetValue(target, v);
                return null;
            }
            Missing("field", name);
            return null;
        }

        static bool TryConvert(object value, Type to, out object result)
        {
            result = value;
            if (value == null) return !to.IsValueType;
            if (to.IsInstanceOfType(value)) return true;
            if (!(value is IConvertible) || !typeof(IConvertible).IsAssignableFrom(to)) return false;
            try { result = Convert.ChangeType(value, to); return true; }
            catch (Exception) { return false; }
        }

        static T As<T>(object value)
        {
            if (value == null) return default;
            if (value is T t) return t;
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(value);
            return TryConvert(value, typeof(T), out var r) ? (T)r : default;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    // Stand-ins of Java code call a listener's methods by name through Invoke.
    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }

        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            args = args ?? new object[0];
            var m = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
            if (m == null) { Debug.Log("AndroidJavaProxy " + javaInterface + ": method not found (" + methodName + ")"); return null; }
            var result = Engine.Call(this, m, args);
            return result == null ? null : result as AndroidJavaObject ?? new AndroidJavaObject(result);
        }
    }

    public static class AndroidJNI
    {
        /// <summary>
        /// This always returns success without doing anything; Unity attaches the calling thread to
        /// the Java VM.
        /// </summary>
        public static int AttachCurrentThread() => 0;
    }
}

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        /// <summary>
        /// This is a plain object, not an Activity, so nothing Android-specific can be called on
        /// it.
        /// </summary>
        public static object currentActivity = new object();

        public static void UnitySendMessage(string gameObject, string methodName, string message)
        {
            // The message is delivered at once on the calling thread; Unity's player queues it for
            // the main thread instead.
            var target = UnityEngine.GameObject.Find(gameObject);
            if (target == null) UnityEngine.Debug.Log("SendMessage: object " + gameObject + " not found!");
            else target.SendMessage(methodName, message);
        }
    }
}
