// Stand-in for UnityEngine's statics Debug, Random, Application, Screen, Input and Cursor, with their enums; state is settable by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool Verbose = Environment.GetEnvironmentVariable("STUB_LOG") == "1";
        /// <summary>
        /// Log prints only when STUB_LOG is 1, and then to standard error, while Unity logs every
        /// message.
        /// </summary>
        public static void Log(object message) { if (Verbose) Console.Error.WriteLine(message); }
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) => rng = new System.Random(seed);
        public static float value => (float)rng.NextDouble();
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive);
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;
    }

    public enum SystemLanguage { ChineseSimplified, ChineseTraditional, English, Japanese, Korean, Spanish }

    public static class Application
    {
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static int targetFrameRate = 60;
        public static event Action quitting;
        /// <summary>
        /// In this stub Quit only saves prefs and raises quitting, so the process keeps running,
        /// whereas a Unity player exits.
        /// </summary>
        public static void Quit() { PlayerPrefs.Save(); quitting?.Invoke(); }
    }

    public static class Screen
    {
        // A standalone player keeps the last resolution in its prefs and starts with it.
        public static int width => PlayerPrefs.GetInt("Screenmanager Resolution Width", 1920);
        public static int height => PlayerPrefs.GetInt("Screenmanager Resolution Height", 1080);
        public static bool fullScreen => PlayerPrefs.GetInt("Screenmanager Fullscreen mode", 0) != 0;
        /// <summary>
        /// Only the prefs change here, and the properties above read them back; Unity resizes the
        /// window.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            PlayerPrefs.SetInt("Screenmanager Resolution Width", width);
            PlayerPrefs.SetInt("Screenmanager Resolution Height", height);
            PlayerPrefs.SetInt("Screenmanager Fullscreen mode", fullscreen ? 1 : 0);
        }
    }

    public enum KeyCode { LeftControl, RightControl }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum CursorLockMode { None, Locked, Confined }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        public static readonly HashSet<KeyCode> HeldKeys = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) => HeldKeys.Contains(key);
        public static bool anyKey => HeldKeys.Count > 0;
        public static bool multiTouchEnabled = true;
    }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }
}
