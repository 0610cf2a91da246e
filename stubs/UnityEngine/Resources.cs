// Stand-in for UnityEngine's Resources (registered prefab builders + files under Resources/) and AssetBundle (placeholder text bundles).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> files = new Dictionary<string, Object>();
        static ILookup<string, string> index;

        // Driver: Resources.Load(path) builds the prefab once, in asset mode (objects made then stay out of the scene).
        public static void Register(string path, Func<GameObject> builder)
        {
            builders[Normalize(path)] = builder;
            prefabs.Remove(Normalize(path));
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type type)
        {
            path = Normalize(path);
            if (builders.TryGetValue(path, out var build))
            {
                if (!prefabs.TryGetValue(path, out var prefab) || prefab == null)
                    prefabs[path] = prefab = BuildAsset(build);
                return Pick(prefab, type);
            }
            foreach (var file in Index()[path.ToLowerInvariant()])
            {
                if (!files.TryGetValue(file, out var asset)) files[file] = asset = LoadFile(file);
                if (asset != null && type.IsInstanceOfType(asset)) return asset;
            }
            return null;
        }

        /// <summary>
        /// Unity's UnloadUnusedAssets frees assets that nothing references any more. This stub does
        /// nothing and returns a new operation.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
        /// <summary>
        /// The body is empty here, while Unity unloads the asset from memory. The object stays in
        /// the prefabs or files cache, so the next Load of that path returns the same object.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        internal static GameObject BuildAsset(Func<GameObject> build)
        {
            Engine.assetMode++;
            try { return build(); }
            finally { Engine.assetMode--; }
        }

        internal static Object Pick(GameObject asset, Type type)
        {
            if (asset == null) return null;
            if (type.IsInstanceOfType(asset)) return asset;
            return typeof(Component).IsAssignableFrom(type) ? asset.GetComponent(type) : null;
        }

        internal static void Clear()
        {
            prefabs.Clear();
            files.Clear();
            index = null;
        }

        static string Normalize(string path) => path.Replace('\\', '/').Trim('/');

        static ILookup<string, string> Index()
        {
            if (index != null) return index;
            // Unity serves assets that were packed at build time from the project's Resources
            // folders. This stub instead reads files from disk, under a Resources folder in the
            // program's base directory. It reads each file at most once and gives null for any
            // extension LoadFile does not list.
            string root = Path.Combine(AppContext.BaseDirectory, "Resources");
            var all = Directory.Exists(root) ? Directory.GetFiles(root, "*", SearchOption.AllDirectories) : new string[0];
            return index = all.ToLookup(f => Normalize(Path.ChangeExtension(Path.GetRelativePath(root, f), null)).ToLowerInvariant());
        }

        static Object LoadFile(string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".txt": case ".json": case ".xml": case ".bytes": case ".csv": case ".html": case ".htm": case ".yaml":
                    return new TextAsset(name, File.ReadAllBytes(file));
                case ".wav": case ".ogg": case ".mp3":
                    return AudioClip.FromFile(name, File.ReadAllBytes(file));
                case ".png": case ".jpg": case ".jpeg":
                    var tex = new Texture2D(1, 1) { name = name };
                    tex.LoadImage(File.ReadAllBytes(file));
                    return tex;
            }
            return null;
        }
    }

    // A placeholder bundle is UTF-8 text, one asset a line: "KIND NAME [ARGS]" ('#' starts a comment). Kinds:
    //   Texture2D NAME [W H]          a white texture (default 64x64)
    //   Material NAME [W H]           a material whose mainTexture is such a texture
    //   AudioClip NAME [SECONDS]      a clip of that length (default 1)
    //   TextAsset NAME [TEXT...]      a text asset
    //   UIAtlas NAME SPRITE...        a GameObject asset with a UIAtlas whose sprites are 64x64 cells in a row
    public sealed class AssetBundle : Object
    {
        readonly List<string[]> entries = new List<string[]>();
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        internal static AssetBundle FromBytes(byte[] data)
        {
            var bundle = new AssetBundle();
            foreach (var raw in Encoding.UTF8.GetString(data).TrimStart('\uFEFF').Split('\n'))
            {
                var parts = raw.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length >= 2 && !parts[0].StartsWith("#")) bundle.entries.Add(parts);
            }
            return bundle.entries.Count > 0 ? bundle : null;
        }

        /// <summary>
        /// Unity's mainAsset is the asset chosen when the bundle is built. Here it is whatever
        /// asset the first listed line names.
        /// </summary>
        public Object mainAsset => Load(entries[0][1]);
        public Object Load(string name) => Load(name, typeof(Object));
        public Object Load(string name, Type type)
        {
            foreach (var e in entries.Where(e => e[1] == name))
            {
                if (!loaded.TryGetValue(e[1] + "|" + e[0], out var asset)) loaded[e[1] + "|" + e[0]] = asset = Build(e);
                var picked = asset is GameObject go ? Resources.Pick(go, type) : type.IsInstanceOfType(asset) ? asset : null;
                if (picked != null) return picked;
            }
            return null;
        }
        public bool Contains(string name) => entries.Any(e => e[1] == name);

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var o in loaded.Values) DestroyImmediate(o);
            loaded.Clear();
        }

        static int Arg(string[] e, int i, int fallback) => e.Length > i && int.TryParse(e[i], out int v) ? v : fallback;

        static Object Build(string[] e)
        {
            string name = e[1];
            switch (e[0])
            {
                case "Texture2D": return new Texture2D(Arg(e, 2, 64), Arg(e, 3, 64)) { name = name };
                case "Material":
                    return new Material(Shader.Find("Unlit/Transparent Colored")) { name = name, mainTexture = new Texture2D(Arg(e, 2, 64), Arg(e, 3, 64)) { name = name } };
                case "AudioClip":
                    return new AudioClip(name, e.Length > 2 && float.TryParse(e[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float s) ? s : 1f);
                case "TextAsset": return new TextAsset(name, Encoding.UTF8.GetBytes(string.Join(" ", e.Skip(2))));
                case "UIAtlas": return Resources.BuildAsset(() => BuildAtlas(name, e.Skip(2).ToArray()));
            }
            Debug.LogWarning("AssetBundle: unknown asset kind '" + e[0] + "' for " + name);
            return null;
        }

        static GameObject BuildAtlas(string name, string[] sprites)
        {
            var go = new GameObject(name);
            var atlas = go.AddComponent<UIAtlas>();
            var texture = new Texture2D(Math.Max(1, sprites.Length) * 64, 64) { name = name };
            atlas.spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored")) { name = name, mainTexture = texture };
            for (int i = 0; i < sprites.Length; i++)
                atlas.spriteList.Add(new UIAtlas.Sprite { name = sprites[i], outer = new Rect(i * 64, 0, 64, 64), inner = new Rect(i * 64, 0, 64, 64) });
            return go;
        }
    }
}
