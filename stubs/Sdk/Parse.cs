// Stand-in for the Parse Unity SDK (ParseUser, ParseFacebookUtils, its Task back-port): user fields kept in a JSON file under persistent data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Parse
{
    // Like Parse's back-port for .NET 3.5: a finished task; ContinueWith runs at once. IsCompleted is also true when faulted.
    public class Task
    {
        public bool IsCompleted { get { return true; } }
        public bool IsFaulted { get { return Exception != null; } }
        public AggregateException Exception { get; protected set; }

        /// <summary>
        /// An exception thrown by the continuation reaches the caller directly here, whereas a real
        /// task would capture it in the task it returns.
        /// </summary>
        public Task ContinueWith(Action<Task> continuation) { continuation(this); return new Task(); }
    }

    public class Task<T> : Task
    {
        internal Task(T result, Exception error = null) { Result = result; if (error != null) Exception = new AggregateException(error); }
        public T Result { get; private set; }

        public Task ContinueWith(Action<Task<T>> continuation) { continuation(this); return new Task(); }
    }

    public class ParseUser
    {
        readonly Dictionary<string, object> data = new Dictionary<string, object>();
        readonly string file;

        ParseUser(string facebookId)
        {
            file = Path.Combine(Application.persistentDataPath, "parse_user_" + facebookId + ".json");
            if (!File.Exists(file)) return;
            using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
                foreach (var p in doc.RootElement.EnumerateObject()) data[p.Name] = Decode(p.Value);
        }

        public static ParseUser CurrentUser { get; private set; }

        public static void LogOut()
        {
            EngineLoop.Report("parse: log out");
            CurrentUser = null;
            ParseFacebookUtils.AccessToken = null;
        }

        internal static ParseUser LogIn(string facebookId) { return CurrentUser = new ParseUser(facebookId); }

        public object this[string key]
        {
            get { return data[key]; }
            set { data[key] = value; }
        }

        // As Parse's Conversion.To<T>: the value itself if it is a T, a Convert.ChangeType for primitive T, else false.
        public bool TryGetValue<T>(string key, out T value)
        {
            value = default(T);
            object v;
            if (!data.TryGetValue(key, out v)) return false;
            if (v is T) { value = (T)v; return true; }
            if (v == null || !typeof(T).IsPrimitive) return false;
            try { value = (T)Convert.ChangeType(v, typeof(T)); return true; }
            catch (Exception) { return false; }
        }

        // As Parse's class schema: a field keeps the type it was first saved with; a save giving it another type fails whole.
        public Task SaveAsync()
        {
            string bad = null;
            if (File.Exists(file))
                using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
                    bad = doc.RootElement.EnumerateObject().Where(p => data.ContainsKey(p.Name) && Kind(p.Value) != Kind(JsonSerializer.SerializeToElement(Encode(data[p.Name]))))
                        .Select(p => p.Name).FirstOrDefault();
            if (bad != null)
            {
                EngineLoop.Report("parse: save failed, invalid type for key " + bad);
                return new Task<ParseUser>(this, new InvalidOperationException("invalid type for key " + bad));
            }
            EngineLoop.Report("parse: save " + data.Count + " fields");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonSerializer.Serialize(data.ToDictionary(p => p.Key, p => Encode(p.Value))));
            return new Task();
        }

        static JsonValueKind Kind(JsonElement e) { return e.ValueKind == JsonValueKind.False ? JsonValueKind.True : e.ValueKind; }

        // Parse's REST encoding: dates as {"__type":"Date","iso":...}; numbers come back as long or double.
        static object Encode(object v)
        {
            if (v is DateTime d)
                return new Dictionary<string, string> { { "__type", "Date" }, { "iso", d.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture) } };
            return v;
        }

        static object Decode(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Object:
                    return DateTime.Parse(e.GetProperty("iso").GetString(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal).ToLocalTime();
                // Arrays and JSON null both decode to null in this stub, unlike the Parse SDK,
                // which turns arrays into lists.
                default: return null;
            }
        }
    }

    public static class ParseFacebookUtils
    {
        public static string AccessToken { get; internal set; }

        public static Task<ParseUser> LogInAsync(string facebookId, string accessToken, DateTime expiration)
        {
            EngineLoop.Report("parse: facebook login " + facebookId);
            // The expiration is ignored and any non-empty id and token log in at once, whereas the
            // Parse SDK sends all three to its server to check the session.
            if (string.IsNullOrEmpty(facebookId) || string.IsNullOrEmpty(accessToken))
                return new Task<ParseUser>(null, new InvalidOperationException("invalid Facebook session"));
            AccessToken = accessToken;
            return new Task<ParseUser>(ParseUser.LogIn(facebookId));
        }
    }
}
