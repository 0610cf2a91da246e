// Stand-in for UnityEngine's Input, Screen and Time (simulated: the host sets input, time follows EngineLoop frames).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325 }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }

    public static class Input
    {
        static readonly HashSet<KeyCode> queuedUps = new HashSet<KeyCode>(), frameUps = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static DeviceOrientation deviceOrientation { get; set; }
        public static bool GetKeyUp(KeyCode key) => frameUps.Contains(key);

        // Driver: the key reads as released during the next frame.
        public static void SimulateKeyUp(KeyCode key) => queuedUps.Add(key);

        internal static void BeginFrame() { frameUps.UnionWith(queuedUps); queuedUps.Clear(); }
        internal static void EndFrame() => frameUps.Clear();
        internal static void Clear()
        {
            queuedUps.Clear(); frameUps.Clear();
            mousePosition = Vector3.zero;
            deviceOrientation = DeviceOrientation.Unknown;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Screen size and orientation can be set in this stub, whereas Unity's Screen.width and
        /// Screen.height are read-only.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static int sleepTimeout { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }

    public static class Time
    {
        public static float time => (float)(Engine.frame * (double)EngineLoop.FrameTime);
        public static float deltaTime => EngineLoop.FrameTime;
        /// <summary>
        /// Equals the simulated frame time here, not the wall-clock time that Unity reports.
        /// </summary>
        public static float realtimeSinceStartup => time;
        public static int frameCount => Engine.frame;
    }
}
