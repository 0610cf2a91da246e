// Stand-in for UnityEngine's Application, PlayerPrefs (a JSON file in persistentDataPath) and Debug (lines go to EngineLoop.Output).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        static string persistentPath = Path.Combine(AppContext.BaseDirectory, "persistent");

        /// <summary>
        /// The path can be set here, while Unity's is read-only; the getter also creates the
        /// folder.
        /// </summary>
        public static string persistentDataPath { get { Directory.CreateDirectory(persistentPath); return persistentPath; } set => persistentPath = value; }
        public static string temporaryCachePath { get { var p = Path.Combine(persistentPath, "cache"); Directory.CreateDirectory(p); return p; } }
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string absoluteURL { get; set; } = "";
        public static bool isPlaying => true;
        /// <summary>
        /// The platform can be set here, unlike Unity's read-only property, and it starts as
        /// LinuxPlayer.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        public static void OpenURL(string url) => EngineLoop.Report("url: " + url);
        public static void ExternalCall(string functionName, params object[] args) =>
            EngineLoop.Report("external: " + functionName + (args == null || args.Length == 0 ? "" : " " + string.Join(" ", args)));
        /// <summary>
        /// This only reports the call and the process keeps running, unlike a built Unity player,
        /// which closes.
        /// </summary>
        public static void Quit() => EngineLoop.Report("quit");
    }

    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.json";
        static Dictionary<string, string[]> values;
        static string loadedFrom;

        static Dictionary<string, string[]> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, FileName);
                if (values != null && loadedFrom == file) return values;
                loadedFrom = file;
                values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(file)) : new Dictionary<string, string[]>();
                return values;
            }
        }

        static string Get(string key, string type) => Values.TryGetValue(key, out var v) && v[0] == type ? v[1] : null;
        /// <summary>
        /// Every set writes the whole file at once, whereas Unity keeps changes in memory until
        /// Save or quit.
        /// </summary>
        static void Set(string key, string type, string value) { Values[key] = new[] { type, value }; Save(); }

        public static int GetInt(string key, int defaultValue = 0) { var v = Get(key, "int"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static float GetFloat(string key, float defaultValue = 0f) { var v = Get(key, "float"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue = "") => Get(key, "string") ?? defaultValue;
        public static void SetInt(string key, int value) => Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "string", value ?? "");
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save() => File.WriteAllText(Path.Combine(Application.persistentDataPath, FileName), JsonSerializer.Serialize(Values));

        internal static void Reload() => values = null;
    }

    public static class Debug
    {
        public static void Log(object message) => EngineLoop.Report(Text(message));
        public static void LogWarning(object message) => EngineLoop.Report("warning: " + Text(message));
        public static void LogError(object message) => EngineLoop.Report("error: " + Text(message));
        public static void LogException(Exception exception) => EngineLoop.Report("error: " + exception);
        static string Text(object message) => message?.ToString() ?? "Null";
    }
}
