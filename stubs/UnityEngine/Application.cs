// Stand-in for the Unity engine: application, logging, time, screen, input, settings and resources,
// written from the game's calls. Not the engine: EngineHost sets what a device would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Warning,
        Log,
        Exception
    }

    public enum SystemLanguage
    {
        English,
        Russian
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static LogCallback logCallback;

        public static SystemLanguage systemLanguage { get; internal set; }
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; }
        public static bool isLoadingLevel { get; internal set; }

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(EngineHost.persistentDataPath);
                return EngineHost.persistentDataPath;
            }
        }

        public static void LoadLevel(string name) { EngineHost.RequestLoad(name); }
        public static void LoadLevel(int index) { EngineHost.RequestLoad(EngineHost.SceneName(index)); }
        public static void Quit() { EngineHost.RequestQuit(); }
        /// <summary>
        /// The URL is only added to EngineHost.OpenedUrls for the host to read, while Unity hands
        /// it to the device to open.
        /// </summary>
        public static void OpenURL(string url) { EngineHost.OpenedUrls.Add(url); }
        public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }
    }

    public static class Debug
    {
        private static readonly object _lock = new object();

        public static bool isDebugBuild { get; internal set; }

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }

        /// <summary>
        /// Prints the line and hands it to the log callback; safe from any thread.
        /// </summary>
        internal static void Write(LogType type, object message, string stackTrace = "")
        {
            lock (_lock)
            {
                var text = message == null ? "Null" : message.ToString();
                if (type == LogType.Log) Console.WriteLine(text);
                else Console.Error.WriteLine(type + ": " + text);
                var callback = Application.logCallback;
                // Log, LogWarning and LogError pass an empty stack trace to the callback, where
                // Unity passes the trace of the call; only a caller of Write that supplies one,
                // such as EngineHost.Call for an exception, sends a trace.
                if (callback != null) callback(text, stackTrace, type);
            }
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// This is a fixed string on every host, where Unity reports the model of the device it
        /// runs on.
        /// </summary>
        public static string deviceModel { get { return "Stand-in device"; } }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// This is fixed at 0.02 and read-only here, while in Unity 0.02 is only the default and
        /// the game may set it.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float fixedTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float timeScale = 1;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1024;
        public static int height { get; internal set; } = 768;
        public static float dpi { get; internal set; } = 160;
        public static int sleepTimeout;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        internal static Touch[] current = new Touch[0];
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
    }

    /// <summary>
    /// Kept in a file in persistentDataPath, so a later start sees them.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;
        private static string _loadedFrom;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null || _loadedFrom != FilePath)
                {
                    _loadedFrom = FilePath;
                    _values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return _values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            // Each set rewrites the whole JSON file at once, so a value survives without a save,
            // while Unity keeps changes in memory until PlayerPrefs.Save or a normal quit writes
            // them.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

        internal static void Forget() { _values = null; }
    }

    /// <summary>
    /// Loads from the Resources folder beside the program: a .png gives a Texture2D of its size, any
    /// other file a TextAsset.
    /// </summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            var name = Path.GetFileName(path);
            if (!Directory.Exists(folder)) return null;
            foreach (var file in Directory.GetFiles(folder))
            {
                if (Path.GetFileNameWithoutExtension(file) != name) continue;
                var bytes = File.ReadAllBytes(file);
                if (Path.GetExtension(file).ToLowerInvariant() == ".png")
                    return new Texture2D(BigEndian(bytes, 16), BigEndian(bytes, 20)) { name = name };
                return new TextAsset { name = name, text = System.Text.Encoding.UTF8.GetString(bytes) };
            }
            return null;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            var asset = Load(path);
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        private static int BigEndian(byte[] bytes, int offset)
        {
            return (bytes[offset] << 24) | (bytes[offset + 1] << 16) | (bytes[offset + 2] << 8) | bytes[offset + 3];
        }
    }
}
