// Stand-in for the game engine (UnityEngine): logging, time, the application and its folders,
// the screen, random numbers, quality and render settings, sign-in and editor gizmos.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }
        public static void Log(object message) { Print("", message); }
        public static void Log(object message, Object context) { Print("", message); }
        public static void LogWarning(object message) { Print("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Print("Warning: ", message); }
        public static void LogError(object message) { Print("Error: ", message); }
        public static void LogError(object message, Object context) { Print("Error: ", message); }
        public static void LogException(Exception e) { Print("Exception: ", e); }

        /// <summary>One line each: line breaks inside a message are shown as "\n".</summary>
        static void Print(string level, object message)
        {
            string text = level + (message == null ? "Null" : message.ToString()).Replace("\r", "").Replace("\n", "\\n");
            lock (typeof(Debug)) Console.Out.WriteLine(text);
        }
    }

    public static class Time
    {
        internal static float scaledTime, levelLoadTime, frameDelta = 0.02f;
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

        /// <summary>Scaled seconds since the start, advanced by the fixed frame time each frame.</summary>
        public static float time { get { return scaledTime; } }
        public static float deltaTime { get { return frameDelta * timeScale; } }
        /// <summary>The fixed frame time, whatever the time scale.</summary>
        public static float unscaledDeltaTime { get { return frameDelta; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float timeSinceLevelLoad { get { return scaledTime - levelLoadTime; } }
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
    }

    public static class Application
    {
        /// <summary>The game's data folder: $GAME_DATA_PATH, else "Data" beside the program.</summary>
        public static string dataPath { get { return Folder("GAME_DATA_PATH", Path.Combine(AppContext.BaseDirectory, "Data")); } }
        /// <summary>The per-user data folder: $GAME_PERSISTENT_DATA_PATH, else "Persistent" beside the program.</summary>
        public static string persistentDataPath { get { return Folder("GAME_PERSISTENT_DATA_PATH", Path.Combine(AppContext.BaseDirectory, "Persistent")); } }
        static readonly HashSet<string> made = new HashSet<string>();
        static string Folder(string variable, string fallback)
        {
            string path = Environment.GetEnvironmentVariable(variable);
            path = string.IsNullOrEmpty(path) ? fallback : Path.GetFullPath(path);
            lock (made) if (made.Add(path)) Directory.CreateDirectory(path);
            return path;
        }

        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static int levelCount { get { return Engine.SceneCount; } }
        public static int loadedLevel { get { return Engine.LoadedScene; } }
        public static string loadedLevelName { get { return Engine.SceneName(Engine.LoadedScene); } }
        public static bool isLoadingLevel { get { return Engine.PendingScene >= 0; } }
        /// <summary>Loads the scene at the end of the frame.</summary>
        public static void LoadLevel(int index) { Engine.RequestScene(index); }
        public static void LoadLevel(string name) { Engine.RequestScene(Engine.SceneIndex(name)); }
        /// <summary>Prints the address it would open.</summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1024;
        public static int height { get; internal set; } = 768;
        public static bool fullScreen { get; set; }
        public static float dpi { get { return 96f; } }
        public static bool showCursor { get; set; } = true;
        /// <summary>The desktop's resolution.</summary>
        public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080 }; } }
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width; Screen.height = height; fullScreen = fullscreen;
        }
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        public static Vector2 insideUnitCircle
        {
            get { while (true) { Vector2 v = new Vector2(Range(-1f, 1f), Range(-1f, 1f)); if (v.sqrMagnitude <= 1) return v; } }
        }
        public static Vector3 insideUnitSphere
        {
            get { while (true) { Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); if (v.sqrMagnitude <= 1) return v; } }
        }
    }

    /// <summary>The quality level the player picked at start (0 the lowest); the host sets it.</summary>
    public static class QualitySettings
    {
        static int level = 3;
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = index; }
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1);
    }

    /// <summary>The platform's sign-in service: no platform account here, so signing in always fails.</summary>
    public static class Social
    {
        public static LocalUser localUser { get; } = new LocalUser();
    }

    public sealed class LocalUser
    {
        public void Authenticate(Action<bool> callback) { callback(false); }
    }

    /// <summary>Editor drawing aids: nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
