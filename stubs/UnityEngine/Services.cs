// Stand-in for the Unity engine: time, screen, input, application, prefs, logging and the drawing
// calls, which draw nothing. Input and screen take what the host sets, as a device would.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public static class Time {
        internal static double now;
        public static float time { get { return (float)now; } }
        /// <summary>Scaled by timeScale.</summary>
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum ScreenOrientation { LandscapeLeft }

    public static class Screen {
        public static int height = 1920;
        public static ScreenOrientation orientation;
    }

    public enum TouchPhase { Began }
    public enum KeyCode { Escape }

    public struct Touch {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input {
        /// <summary>The touches and held keys of this frame, set by the host.</summary>
        public static Touch[] touches = new Touch[0];
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
    }

    public class AsyncOperation : YieldInstruction {
        internal string level;
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    /// <summary>A level loads at the end of the frame: objects not kept by DontDestroyOnLoad are destroyed.</summary>
    public static class Application {
        public static int targetFrameRate = -1;
        public static string loadedLevelName { get; internal set; } = string.Empty;
        /// <summary>The last address given to OpenURL, which opens nothing.</summary>
        public static string openedURL { get; internal set; }

        public static void LoadLevel(string name) { Host.levelToLoad = name; }

        /// <summary>Progress stops at 0.9 until allowSceneActivation is set.</summary>
        public static AsyncOperation LoadLevelAsync(string name) {
            AsyncOperation op = new AsyncOperation { level = name, progress = 0.9f };
            Host.loading.Add(op);
            return op;
        }

        public static void OpenURL(string url) { openedURL = url; }
    }

    public static class Resources {
        public static void UnloadUnusedAssets() { }
    }

    /// <summary>Kept in memory for the process.</summary>
    public static class PlayerPrefs {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static string GetString(string key, string defaultValue) { object v; return values.TryGetValue(key, out v) ? (string)v : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) ? (int)v : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
    }

    public static class Debug {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
    }

    public static class Gizmos {
        public static Color color { get; set; }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
    }

    public static class GUI {
        public static void Label(Rect position, string text) { }
    }
}

namespace UnityEngine.SceneManagement {
    /// <summary>The scripts use only the namespace.</summary>
    class Placeholder { }
}
