// Stand-in for UnityEngine's assets: Texture2D (real pixel buffer), Material, Shader, TextAsset, AudioClip/AudioSource, AnimationCurve.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    // Pixels are rows from the bottom, as in Unity. EncodeToPNG/JPG write the stand-in's own format ("U3DTEX", w, h, RGBA),
    // which LoadImage reads back exactly; a real PNG only gives its size (white pixels); other bytes leave the texture as it is.
    public class Texture2D : Texture
    {
        static readonly byte[] Magic = Encoding.ASCII.GetBytes("U3DTEX");
        Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// The mipmap flag is ignored and no mip levels are kept, unlike Unity, which builds a mip
        /// chain when asked.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            name = "";
        }

        public TextureFormat format { get; private set; }

        Color[] Pixels
        {
            get
            {
                if (pixels == null) { pixels = new Color[width * height]; Array.Fill(pixels, Color.white); }
                return pixels;
            }
        }

        public Color GetPixel(int x, int y) => width * height == 0 ? Color.clear : Pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = color; }
        public Color[] GetPixels() => (Color[])Pixels.Clone();
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = GetPixel(x + i, y + j);
            return block;
        }
        public void SetPixels(Color[] colors) => SetPixels(0, 0, width, height, colors);
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }
        public Color32[] GetPixels32() => Array.ConvertAll(Pixels, c => (Color32)c);
        public void SetPixels32(Color32[] colors) => SetPixels(Array.ConvertAll(colors, c => (Color)c));
        /// <summary>
        /// This does nothing because there is no GPU copy; in Unity, pixel changes are not shown
        /// until Apply uploads them.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public bool Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            // Old pixels are dropped, so the texture reads as all white until it is written again;
            // Unity leaves the contents undefined after a resize.
            pixels = null;
            return true;
        }
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { this.format = format; return Resize(width, height); }

        public byte[] EncodeToPNG()
        {
            var data = new byte[Magic.Length + 8 + width * height * 4];
            Magic.CopyTo(data, 0);
            BitConverter.GetBytes(width).CopyTo(data, Magic.Length);
            BitConverter.GetBytes(height).CopyTo(data, Magic.Length + 4);
            int k = Magic.Length + 8;
            foreach (Color32 c in Pixels) { data[k++] = c.r; data[k++] = c.g; data[k++] = c.b; data[k++] = c.a; }
            return data;
        }
        public byte[] EncodeToJPG() => EncodeToPNG();

        public bool LoadImage(byte[] data)
        {
            if (data == null) return false;
            if (data.Length >= Magic.Length + 8 && data.AsSpan(0, Magic.Length).SequenceEqual(Magic))
            {
                Resize(BitConverter.ToInt32(data, Magic.Length), BitConverter.ToInt32(data, Magic.Length + 4));
                int k = Magic.Length + 8;
                var px = Pixels;
                for (int i = 0; i < px.Length && k + 3 < data.Length; i++, k += 4) px[i] = new Color32(data[k], data[k + 1], data[k + 2], data[k + 3]);
            }
            else if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
                Resize(data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19], data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23]);
            // This returns true even for bytes it could not read, whereas Unity returns false for
            // those.
            return true;
        }

        internal override Object CloneObject()
        {
            var clone = (Texture2D)base.CloneObject();
            clone.pixels = (Color[])pixels?.Clone();
            return clone;
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            // Any name gives a shader, which is created once and then cached; Unity's Shader.Find
            // gives null for a shader it does not have.
            if (!shaders.TryGetValue(name, out var s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; name = ""; }
        public Material(Material source) { shader = source.shader; mainTexture = source.mainTexture; color = source.color; name = source.name; }
        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) : this("", Encoding.UTF8.GetBytes(text)) { }
        internal TextAsset(string name, byte[] bytes) { this.name = name; this.bytes = bytes; }
        public byte[] bytes { get; }
        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
        public override string ToString() => text;
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip(string name, float length) { this.name = name; this.length = length; }
        public float length { get; }

        // A RIFF/WAVE file gives its real duration; anything else is a one-second placeholder.
        internal static AudioClip FromFile(string name, byte[] data)
        {
            float length = 1f;
            if (data.Length >= 44 && Encoding.ASCII.GetString(data, 0, 4) == "RIFF" && Encoding.ASCII.GetString(data, 8, 4) == "WAVE")
            {
                int byteRate = BitConverter.ToInt32(data, 28);
                if (byteRate > 0) length = (data.Length - 44) / (float)byteRate;
            }
            return new AudioClip(name, length);
        }
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        float endTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying => playing && (loop || Time.time < endTime);

        /// <summary>
        /// No sound is played: it only reports the clip and times isPlaying from the clip's length
        /// and pitch. Volume and mute have no effect here, though Unity applies them.
        /// </summary>
        public void Play()
        {
            if (clip == null) return;
            playing = true;
            endTime = Time.time + clip.length / Math.Max(Math.Abs(pitch), 0.01f);
            EngineLoop.Report("sound: " + clip.name);
        }
        public void Stop()
        {
            if (isPlaying) EngineLoop.Report("sound stopped: " + clip.name);
            playing = false;
        }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) EngineLoop.Report("sound: " + clip.name); }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) : this(time, value, 0, 0) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
        public int length => keys.Length;

        // Hermite between neighbouring keys with their tangents, clamped outside the first and last key.
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                Keyframe a = keys[i - 1], b = keys[i];
                if (time > b.time) continue;
                float dt = b.time - a.time;
                if (dt <= 0) return b.value;
                float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
                return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * a.outTangent * dt
                     + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * b.inTangent * dt;
            }
            return keys[keys.Length - 1].value;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float s = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, s), new Keyframe(timeEnd, valueEnd, s, 0));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
    }
}
