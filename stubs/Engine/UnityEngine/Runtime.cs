// Stand-in for Unity's runtime services: Time, Input, Application, Screen, SystemInfo, Debug and
// PlayerPrefs (kept in a file, so settings survive a restart as on a phone), plus small enums.
// Settings: PREFS_FILE (the PlayerPrefs file), DEVICE_ID (the device's id).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Engine;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the frame clock, key state and settings in static fields that Engine.Host drives.
    /// Advance moves the clock by a scaled step, and Press and End_Frame turn pressed keys into
    /// held, then up. PlayerPrefs loads its JSON store on first read.
    /// </summary>
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeScale = 1f;

        internal static void Advance(float seconds)
        {
            deltaTime = seconds * timeScale;
            time += deltaTime;
        }

        internal static void Reset() { time = 0; deltaTime = 0; timeScale = 1f; }
    }

    public enum KeyCode { A, S, X, Z, UpArrow, DownArrow, LeftArrow, RightArrow, Escape }

    public static class Input
    {
        static readonly HashSet<KeyCode> FDown = new HashSet<KeyCode>(), FHeld = new HashSet<KeyCode>(), FUp = new HashSet<KeyCode>();
        internal static bool FMouse;

        public static bool GetKeyDown(KeyCode key) { return FDown.Contains(key); }
        public static bool GetKey(KeyCode key) { return FHeld.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return FUp.Contains(key); }
        /// <summary>
        /// Only the left button (0) is read; other buttons always give false, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && FMouse; }

        internal static void Press(KeyCode key) { FDown.Add(key); FHeld.Add(key); }

        /// <summary>A key pressed for a frame is released after it, and reads as up in the next frame.</summary>
        internal static void End_Frame()
        {
            FUp.Clear();
            foreach (KeyCode k in FDown) { FHeld.Remove(k); FUp.Add(k); }
            FDown.Clear();
        }

        internal static void Reset() { FDown.Clear(); FHeld.Clear(); FUp.Clear(); FMouse = false; }
    }

    public static class Application
    {
        public static bool isEditor { get { return false; } }

        public static string temporaryCachePath { get { return Path.Combine(Path.GetTempPath(), "Assembly-CSharp-cache"); } }

        /// <summary>
        /// Nothing is opened: the URL is only recorded with the host, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) { Host.Record("url " + url); }

        public static void Quit() { Host.Record("quit"); Host.Quit = true; }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size, unlike Unity, which reports the real screen.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class SystemInfo
    {
        /// <summary>DEVICE_ID when set, else an id made from this machine's id, the same at every start.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = Environment.GetEnvironmentVariable("DEVICE_ID");
                if (!string.IsNullOrEmpty(id)) return id;
                string machine = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(machine));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }

    public enum TextAnchor { UpperCenter }

    public enum TextureFormat { ARGB32 }

    /// <summary>Values kept in a JSON file (PREFS_FILE, else a file in the temp folder), written at each change.</summary>
    public static class PlayerPrefs
    {
        class TStore
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static TStore FStore;

        static string Path_Name
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PREFS_FILE");
                return string.IsNullOrEmpty(p) ? Path.Combine(Path.GetTempPath(), "Assembly-CSharp-prefs.json") : p;
            }
        }

        static TStore Store
        {
            get
            {
                if (FStore == null)
                    FStore = File.Exists(Path_Name) ? JsonSerializer.Deserialize<TStore>(File.ReadAllText(Path_Name)) : new TStore();
                return FStore;
            }
        }

        /// <summary>Forgets what is in memory, so the next read comes from the file, as after a restart.</summary>
        internal static void Reload() { FStore = null; }

        static void Save() { File.WriteAllText(Path_Name, JsonSerializer.Serialize(Store)); }

        public static bool HasKey(string key) { return Store.Ints.ContainsKey(key) || Store.Floats.ContainsKey(key) || Store.Strings.ContainsKey(key); }

        public static int GetInt(string key, int defaultValue = 0) { return Store.Ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Store.Floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Store.Strings.TryGetValue(key, out string v) ? v : defaultValue; }

        public static void SetInt(string key, int value) { Remove(key); Store.Ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Remove(key); Store.Floats[key] = value; Save(); }
        public static void SetString(string key, string value) { Remove(key); Store.Strings[key] = value; Save(); }

        static void Remove(string key) { Store.Ints.Remove(key); Store.Floats.Remove(key); Store.Strings.Remove(key); }
    }
}
