// Stand-in for Unity's Application, Screen, Time, Input and Debug; not rebuilt, only what the project calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Application
    {
        public delegate void LowMemoryCallback();
#pragma warning disable CS0414
        public static event LowMemoryCallback lowMemory;
#pragma warning restore CS0414

        public static string persistentDataPath => EngineHost.dataPath;
        /// <summary>
        /// This stub always gives English, whereas Unity reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        // The game is built for phones: it always takes its mobile prefabs.
        public static bool isMobilePlatform => true;
        /// <summary>
        /// In this stub, Quit only writes a line to EngineHost.Output and the program keeps
        /// running, whereas Unity's Quit ends the player.
        /// </summary>
        public static void Quit() => EngineHost.Output("Application.Quit");
        /// <summary>
        /// Nothing is opened here and the URL is only reported, whereas Unity opens it with the
        /// system's handler.
        /// </summary>
        public static void OpenURL(string url) => EngineHost.Output("Application.OpenURL " + url);
        internal static void Reset() => lowMemory = null;
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static float dpi => 0f;
        /// <summary>
        /// Setting this only stores the value here, whereas in Unity it switches between
        /// full-screen and windowed mode.
        /// </summary>
        public static bool fullScreen { get; set; }
        public static ScreenOrientation orientation { get; set; }
        public static int sleepTimeout { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset()
        {
            SetResolution(1280, 720, true);
            orientation = ScreenOrientation.LandscapeLeft;
            sleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }

        internal static void Advance(float dt)
        {
            deltaTime = dt;
            time += dt;
        }

        internal static void Reset()
        {
            deltaTime = time = 0;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    // A key pressed by the host is down for the whole of the next frame only.
    public static class Input
    {
        static HashSet<KeyCode> next = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        public static DeviceOrientation deviceOrientation => DeviceOrientation.Unknown;
        public static bool anyKey => down.Count > 0;
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        internal static void Press(KeyCode key) => next.Add(key);

        internal static void BeginFrame()
        {
            down = next;
            next = new HashSet<KeyCode>();
        }

        internal static void EndFrame() => down.Clear();

        internal static void Reset()
        {
            next.Clear();
            down.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => EngineHost.Log.WriteLine(message);
        public static void LogError(object message) => EngineHost.Log.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => EngineHost.Log.WriteLine("Exception: " + exception);
    }
}
