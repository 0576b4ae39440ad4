// Stand-in for Unity's Time, Input, Debug, Application, Screen, QualitySettings and PlayerPrefs (not the engine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        static float s_TimeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Here this is the same as unscaledTime and moves only when a frame advances, unlike
        /// Unity, where it reads the real clock and also changes within a frame.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; private set; }
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = Math.Max(0f, value); } }
        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * s_TimeScale;
            time += deltaTime;
            unscaledTime += step;
        }
        internal static void Clear() { s_TimeScale = 1; deltaTime = unscaledDeltaTime = time = unscaledTime = 0; frameCount = 0; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { Escape = 27 }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static Queue<Touch?> s_TouchFrames = new Queue<Touch?>();
        static List<KeyCode> s_QueuedKeys = new List<KeyCode>(), s_KeysDown = new List<KeyCode>();
        static Touch? s_Touch;
        public static bool multiTouchEnabled = true;

        public static void QueueTouch(Vector2 screenPos)
        {
            s_TouchFrames.Enqueue(new Touch { position = screenPos, phase = TouchPhase.Began });
            s_TouchFrames.Enqueue(new Touch { position = screenPos, phase = TouchPhase.Ended });
        }
        public static void QueueKeyDown(KeyCode key) { s_QueuedKeys.Add(key); }

        /// <summary>
        /// There is never more than one touch here, unlike Unity, which reports every finger on the
        /// screen; a queued tap gives Began on one frame and Ended on the next.
        /// </summary>
        public static int touchCount { get { return s_Touch.HasValue ? 1 : 0; } }
        public static Touch GetTouch(int index)
        {
            if (index >= touchCount) throw new ArgumentException("Index out of bounds.");
            return s_Touch.Value;
        }
        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }

        internal static void NextFrame()
        {
            s_Touch = s_TouchFrames.Count > 0 ? s_TouchFrames.Dequeue() : null;
            s_KeysDown = s_QueuedKeys;
            s_QueuedKeys = new List<KeyCode>();
        }
        internal static void Clear() { s_TouchFrames.Clear(); s_QueuedKeys.Clear(); s_KeysDown.Clear(); s_Touch = null; multiTouchEnabled = true; }
    }

    public static class Debug
    {
        public static List<string> Lines = new List<string>();
        public static bool Echo;
        // The game runs as a release (store) build, not a development build.
        public static bool isDebugBuild { get { return false; } }
        static void Write(string kind, object message)
        {
            string line = kind + (message == null ? "Null" : message.ToString());
            Lines.Add(line);
            if (Echo) Console.WriteLine(line);
        }
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogException(Exception e) { Write("Exception: ", e); }
    }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
    public enum NetworkReachability { ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// This is always Android here, while Unity reports the platform the player actually runs
        /// on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string version { get { return "1.0"; } }
        public static string identifier { get { return "com.elnerex.baseball"; } }
        static string s_DataPath;
        public static List<string> OpenedURLs = new List<string>();
        public static int targetFrameRate = -1;
        public static string productName { get { return "Baseball"; } }
        public static string persistentDataPath
        {
            // Unity gives a fixed per-platform folder; here the path comes from
            // SetPersistentDataPath, then the GAME_DATA_PATH environment variable, then a SaveData
            // folder under the current directory.
            get { return s_DataPath ?? Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "SaveData"); }
        }
        public static void SetPersistentDataPath(string path) { s_DataPath = path; PlayerPrefs.Clear(); }
        /// <summary>
        /// Nothing opens here: the URL is only recorded in OpenedURLs, unlike Unity, which hands it
        /// to the system.
        /// </summary>
        public static void OpenURL(string url) { OpenedURLs.Add(url); }
        internal static void Clear() { OpenedURLs.Clear(); targetFrameRate = -1; internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
        internal static void Clear() { SetResolution(1080, 1920, true); }
    }

    public static class QualitySettings
    {
        static int s_Level = 2;
        public static void SetQualityLevel(int index) { s_Level = index; }
        internal static void Clear() { s_Level = 2; }
    }

    // Kept in <persistentDataPath>/playerprefs.txt, one "kind<TAB>key<TAB>value" line each, tabs and newlines escaped.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Prefs;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }
        static string Esc(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unesc(string s)
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
        static Dictionary<string, object> Prefs
        {
            get
            {
                if (s_Prefs != null) return s_Prefs;
                s_Prefs = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string v = Unesc(p[2]);
                        s_Prefs[Unesc(p[1])] = p[0] == "i" ? int.Parse(v) : (object)v;
                    }
                return s_Prefs;
            }
        }
        /// <summary>
        /// Every set writes the whole file at once here, unlike Unity, which writes to disk only on
        /// Save or when the application quits.
        /// </summary>
        static void Set(string key, object value) { Prefs[key] = value; Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Prefs.Select(kv => (kv.Value is int ? "i" : "s") + "\t" + Esc(kv.Key) + "\t" + Esc(kv.Value.ToString())));
        }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0) { return Prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        internal static void Clear() { s_Prefs = null; }
    }
}
