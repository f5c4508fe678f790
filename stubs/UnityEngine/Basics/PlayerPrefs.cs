// Stand-in for UnityEngine.PlayerPrefs: a key/value store written through to <Folder>/prefs.json.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly string[] kinds = { "int", "float", "string" };
        static string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "galdara-host");
        static JObject data;
        public static string Folder { get => folder; set { folder = value; data = null; } }
        static string FilePath => Path.Combine(folder, "prefs.json");
        static JObject Data => data ??= File.Exists(FilePath) ? JsonUtility.Parse(File.ReadAllText(FilePath)) : new JObject();
        static JObject Map(string kind) => (JObject)(Data[kind] ??= new JObject());

        static T Get<T>(string kind, string key, T defaultValue) => Map(kind).TryGetValue(key, out var v) ? v.ToObject<T>() : defaultValue;
        static void Set(string kind, string key, JToken value)
        {
            foreach (var k in kinds) Map(k).Remove(key);
            Map(kind)[key] = value;
            // Writes the file on every change. Unity keeps changes in memory until Save is called
            // or the application quits.
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0) => Get("int", key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get("float", key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get("string", key, defaultValue);
        public static void SetInt(string key, int value) => Set("int", key, value);
        public static void SetFloat(string key, float value) => Set("float", key, value);
        public static void SetString(string key, string value) => Set("string", key, value);
        public static bool HasKey(string key) => kinds.Any(k => Map(k).ContainsKey(key));

        public static void DeleteKey(string key)
        {
            foreach (var k in kinds) Map(k).Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            data = new JObject();
            Save();
        }

        public static void Save()
        {
            if (data == null) return;
            Directory.CreateDirectory(folder);
            File.WriteAllText(FilePath, data.ToString());
        }
    }
}
