// Stand-in for CryptoPrefs (encrypted PlayerPrefs): the same calls, stored through PlayerPrefs without encryption.
using UnityEngine;

public static class CryptoPrefs
{
    public static int GetInt(string key, int defaultValue = 0) => PlayerPrefs.GetInt(key, defaultValue);
    public static float GetFloat(string key, float defaultValue = 0f) => PlayerPrefs.GetFloat(key, defaultValue);
    public static string GetString(string key, string defaultValue = "") => PlayerPrefs.GetString(key, defaultValue);
    public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
    public static void SetFloat(string key, float value) => PlayerPrefs.SetFloat(key, value);
    public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
    public static void Save() => PlayerPrefs.Save();
    public static void DeleteAll() => PlayerPrefs.DeleteAll();
}
