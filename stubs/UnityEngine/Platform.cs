// Stand-in for the Unity engine (UnityEngine): the platform services the game reads — Application,
// Screen, PlayerPrefs (kept in memory), SystemInfo and Debug (to the console and Host.Logs).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor = 7, Android = 11 }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        /// <summary>
        /// Fixed to Android and set back to it by Reset, unlike Unity, where platform reports the
        /// platform actually running and cannot be assigned.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;

        static Application()
        {
            Directory.CreateDirectory(persistentDataPath);
            Reset();
        }

        public static string dataPath { get; private set; }

        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

        public static readonly string persistentDataPath = Path.Combine(Path.GetTempPath(), "game-persistent");

        public static void Quit() { Host.QuitRequested = true; }

        internal static void Reset()
        {
            platform = RuntimePlatform.Android;
            dataPath = Path.Combine(Path.GetTempPath(), "game-data");
        }

        internal static void SetDataPath(string path) { dataPath = path; }
    }

    public static class Screen
    {
        public static int width = 1136;
        public static int height = 640;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static void SetString(string key, string value) { values[key] = value; }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return values.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void DeleteAll() { values.Clear(); }

        /// <summary>
        /// Does nothing in this stub, whereas Unity writes the preferences to disk here.
        /// </summary>
        public static void Save() { }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Gives the host machine's name, unlike Unity, which reports the device model.
        /// </summary>
        public static string deviceModel { get { return Environment.MachineName; } }
    }

    public static class Debug
    {
        static void Write(LogType type, object message)
        {
            string text = (type == LogType.Log ? "" : type + ": ") + message;
            Host.Logs.Add(text);
            Console.WriteLine(text);
        }

        public static void Log(object message) { Write(LogType.Log, message); }

        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }

        public static void LogWarning(object message) { Write(LogType.Warning, message); }

        public static void LogError(object message) { Write(LogType.Error, message); }

        public static void LogException(Exception exception)
        {
            Host.Exceptions.Add(exception);
            Write(LogType.Exception, exception);
        }
    }

    public static partial class Host
    {
        public static void SetDataPath(string path) { Application.SetDataPath(path); }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }
}

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
