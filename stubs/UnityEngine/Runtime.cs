// Plain stand-in for Unity's runtime services: Time, Input, Screen, Application, Debug, PlayerPrefs, scene loading.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get { return World.dt; } }
    }

    public enum TouchPhase { Began, Moved, Ended, Canceled }

    public enum KeyCode { Escape = 27, A = 97, G = 103, M = 109, N = 110, Q = 113, S = 115, UpArrow = 273, DownArrow = 274 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        public static int touchCount { get { return World.touches.Length; } }
        public static Touch GetTouch(int index) { return World.touches[index]; }
        public static bool GetKey(KeyCode key) { return World.keys.Contains(key); }
        /// <summary>
        /// GetKeyDown gives the same as GetKey in this stub: true in every frame whose input set
        /// holds the key. Unity's is true only in the frame the key goes down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return World.keys.Contains(key); }
        public static float GetAxis(string axisName) { return World.axes.TryGetValue(axisName, out float v) ? v : 0f; }
    }

    public static class Screen
    {
        /// <summary>
        /// Screen size is fixed at 1080 by 1920 in this stub, unlike Unity, which reports the real
        /// screen or window size.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public static class Application
    {
        public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Assets"); } }

        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "merge-game");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>
        /// Quit only sets a flag on World here, while Unity's Quit shuts the player down.
        /// </summary>
        public static void Quit() { World.quit = true; }
    }

    public static class Debug
    {
        static void Write(string prefix, object message) { Console.WriteLine(prefix + (message == null ? "Null" : message.ToString().Replace("\r", "").Replace('\n', ' '))); }
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
    }

    public static class PlayerPrefs
    {
        internal static string dir;
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values()
        {
            string d = Application.persistentDataPath;
            if (values == null || d != dir)
            {
                dir = d;
                values = new Dictionary<string, string>();
                string f = Path.Combine(d, "playerprefs.txt");
                if (File.Exists(f))
                    foreach (var line in File.ReadAllLines(f))
                    {
                        int i = line.IndexOf('\t');
                        if (i > 0) values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
                    }
            }
            return values;
        }

        static void Save()
        {
            var lines = new List<string>();
            foreach (var kv in values) lines.Add(Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value));
            File.WriteAllLines(Path.Combine(dir, "playerprefs.txt"), lines);
        }

        static string Get(string key) { return Values().TryGetValue(key, out string v) ? v : null; }
        /// <summary>
        /// Every set rewrites the file at once in this stub, while Unity keeps changes in memory
        /// until PlayerPrefs.Save or quit.
        /// </summary>
        static void Set(string key, string v) { Values()[key] = v; Save(); }

        public static int GetInt(string key, int defaultValue) { return int.TryParse(Get(key), out int v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue)
        {
            return float.TryParse(Get(key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
        }
        public static string GetString(string key, string defaultValue) { return Get(key) ?? defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void DeleteAll() { Values().Clear(); Save(); }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            World.sceneOp = new AsyncOperation();
            World.sceneOpIndex = sceneBuildIndex;
            return World.sceneOp;
        }
    }
}
