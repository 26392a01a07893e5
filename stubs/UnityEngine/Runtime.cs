// Stand-in for the Unity engine (not Unity's code): Time on the simulated clock, Input set by the
// host, Application (Android platform, paths, scene loads, Quit), Debug, Screen, SystemInfo and
// the attributes the scripts carry.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        private static float fixedStep = 0.02f;
        private static float scale = 1f;
        internal static float frameDelta;
        internal static float timeSinceLevelLoadStart;

        public static float deltaTime { get { return Engine.InFixedUpdate ? fixedStep : frameDelta; } }
        public static float fixedDeltaTime { get { return fixedStep; } set { fixedStep = value; } }
        public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }
        public static float time { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float unscaledTime { get { return realtimeSinceStartup; } }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad { get { return time - timeSinceLevelLoadStart; } }
        public static int frameCount { get { return Engine.frameCount; } }

        internal static void ResetAll()
        {
            fixedStep = 0.02f; scale = 1f; frameDelta = 0f; timeSinceLevelLoadStart = 0f;
            time = 0f; fixedTime = 0f; unscaledDeltaTime = 0f; realtimeSinceStartup = 0f;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2
    }

    /// <summary>Keys and the accelerometer as the host sets them (Engine stand-in: SetKey,
    /// PressKey and SetAcceleration are the host's side).</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> pressedOnce = new HashSet<KeyCode>();

        public static Vector3 acceleration { get; private set; }
        /// <summary>
        /// No touches or mouse buttons are ever reported here, including by the mouse Get methods
        /// below, whatever the host does, unlike Unity, which reads the device.
        /// </summary>
        public static int touchCount { get { return 0; } }
        public static bool multiTouchEnabled { get; set; }
        public static Vector3 mousePosition { get; set; }

        public static bool GetKey(KeyCode key) { return held.Contains(key) || down.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }

        /// <summary>Host: holds or releases a key from the next frame on.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key)) down.Add(key);
            if (!pressed && held.Remove(key)) up.Add(key);
        }
        /// <summary>Host: a key goes down for the next frame and up after it.</summary>
        public static void PressKey(KeyCode key) { down.Add(key); pressedOnce.Add(key); }
        /// <summary>Host: the device tilt (x steers).</summary>
        public static void SetAcceleration(Vector3 value) { acceleration = value; }

        internal static void EndFrame()
        {
            down.Clear(); up.Clear();
            foreach (KeyCode k in pressedOnce) up.Add(k);
            pressedOnce.Clear();
        }
        internal static void ResetAll() { held.Clear(); down.Clear(); up.Clear(); pressedOnce.Clear(); acceleration = Vector3.zero; }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
    }

    public static class Application
    {
        internal static bool quitRequested;

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static string loadedLevelName { get; internal set; } = "";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        /// <summary>A writable folder: $UNITY_PERSISTENT_DATA_PATH if set, else the user's local data folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "jalriNor");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        /// <summary>True once the game has called Quit; the host stops its loop.</summary>
        public static bool HasQuit { get { return quitRequested; } }

        public static void Quit() { quitRequested = true; }
        public static void LoadLevel(string name) { Engine.RequestScene(name, false); }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestScene(name, true); }
        /// <summary>
        /// Only logs the address and opens nothing, while Unity hands it to the system's browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

        internal static void ResetAll() { quitRequested = false; loadedLevelName = ""; }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }
        /// <summary>
        /// Messages go to standard error, and the overloads below ignore the context object, which
        /// Unity uses to highlight the object in the editor.
        /// </summary>
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f) { }
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height can be set here, while Unity's are read-only, report the real screen,
        /// and change only through Screen.SetResolution.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        /// <summary>
        /// Always 320 here, whatever size the screen is given, while Unity reports the device's
        /// real density.
        /// </summary>
        public static float dpi { get { return 320f; } }
        public static int sleepTimeout { get; set; }
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    /// <summary>This machine as the game sees it: a 2-core device with 4 GB of memory.</summary>
    public static class SystemInfo
    {
        public static int systemMemorySize { get { return 4096; } }
        public static int graphicsMemorySize { get { return 1024; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string deviceModel { get { return "Stand-in device"; } }
        public static string deviceUniqueIdentifier { get { return "stand-in-device"; } }
        public static string operatingSystem { get { return "Android OS (stand-in)"; } }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}
