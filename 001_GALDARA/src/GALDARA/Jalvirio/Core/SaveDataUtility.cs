/*
 * Caches save values in three in-memory dictionaries keyed by "<SaveDataType>:<key2>" and passes
 * them to CryptoPrefs only when Save is called. Getters read through: on a cache miss they load
 * from CryptoPrefs with the given default and store the result in the cache, so that value is also
 * written on the next Save. Objects are stored as JsonUtility strings through SetData and GetData.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using static GameSetting;

namespace GALDARA.Jalvirio.Core
{
	public static class SaveDataUtility
	{
		private static Dictionary<string, int> saveDataInt = new Dictionary<string, int>();
		private static Dictionary<string, float> saveDataFloat = new Dictionary<string, float>();
		private static Dictionary<string, string> saveDataString = new Dictionary<string, string>();


		public static void SetBool(SaveData.SaveDataType key, string key2, bool val)
		{
			// Bools share the int cache as 1 or 0, so GetInt on the same key sees that number.
			saveDataInt[KeyToKeystring(key, key2)] = val ? 1 : 0;
		}

		public static bool GetBool(SaveData.SaveDataType key, string key2, bool defaultValue = false)
		{
			var keystr = KeyToKeystring(key, key2);

			// Any nonzero stored int reads as true.
			var storedValue = (!saveDataInt.ContainsKey(keystr)) ? (saveDataInt[keystr] = CryptoPrefs.GetInt(keystr, defaultValue ? 1 : 0)) : (saveDataInt[keystr]);

			return	(storedValue != 0);
		}

		public static void SetInt(SaveData.SaveDataType key, string key2, int val)
		{
			saveDataInt[KeyToKeystring(key, key2)] = val;
		}

		public static int GetInt(SaveData.SaveDataType key, string key2, int defaultValue = 0)
		{
			var keystr = KeyToKeystring(key, key2);

			return (!saveDataInt.ContainsKey(keystr)) ? (saveDataInt[keystr] = CryptoPrefs.GetInt(keystr, defaultValue)) : (saveDataInt[keystr]);
		}

		public static void SetFloat(SaveData.SaveDataType key, string key2, float val)
		{
			saveDataFloat[KeyToKeystring(key, key2)] = val;
		}

		public static float GetFloat(SaveData.SaveDataType key, string key2, float defaultValue = 0)
		{
			var keystr = KeyToKeystring(key, key2);

			return (!saveDataFloat.ContainsKey(keystr)) ? (saveDataFloat[keystr] = CryptoPrefs.GetFloat(keystr, defaultValue)) : (saveDataFloat[keystr]);
		}

		public static void SetString(SaveData.SaveDataType key, string key2, string val)
		{
			saveDataString[KeyToKeystring(key, key2)] = val;
		}

		public static string GetString(SaveData.SaveDataType key, string key2 = null, string defaultValue = "")
		{
			var keystr = KeyToKeystring(key, key2);

			return	(!saveDataString.ContainsKey(keystr)) ? (saveDataString[keystr] = CryptoPrefs.GetString(keystr, defaultValue)) : (saveDataString[keystr]);
		}

		/// <summary>
		/// Reading through GetString caches an empty string for a missing key, and Save then writes
		/// it.
		/// </summary>
		public static bool IsSavedData<T>(SaveData.SaveDataType key, string key2 = null)
		{
			var data = GetString(key, key2);
			if (string.IsNullOrEmpty(data))
			{
				Debug.Log("save data is null. create new instance.");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Only updates the cache; nothing reaches CryptoPrefs until Save runs.
		/// </summary>
		public static void SetData<T>(SaveData.SaveDataType key, string key2, T data)
		{
			var jsonData = JsonUtility.ToJson(data);
			SetString(key, key2, jsonData);
			Debug.LogFormat("<color=purple>[SaveDataUtility]</color> <color=fuchsia>SetData</color> key1:{0} key2:{1} data:{2}", key.ToString(), key2, jsonData);
		}

		public static bool CheckDataExists<T>(SaveData.SaveDataType key, string key2 = null)
		{
			var data = GetString(key, key2);
			if (string.IsNullOrEmpty(data))
			{
				return false;
			}
			return true;
		}

		public static T GetData<T>(SaveData.SaveDataType key, string key2 = null) where T : new()
		{
			var data = GetString(key, key2);
			// Missing or empty data yields a fresh T rather than null, and so does JSON that
			// throws while parsing in the catch below.
			if (string.IsNullOrEmpty(data))
			{
				Debug.Log("save data is null. create new instance.");
				return Activator.CreateInstance<T>();
			}
			try
			{
				Debug.LogFormat("<color=purple>[SaveDataUtility]</color> <color=lime>GetData</color> key1:{0} key2:{1} data:{2}", key.ToString(), (key2 == null) ? string.Empty : key2, data);
				return JsonUtility.FromJson<T>(data);
			}
			catch (Exception exc)
			{
				Debug.LogError(exc.Message);
				return Activator.CreateInstance<T>();
			}
		}

		public static void Save()
		{
			// Writes every cached entry, including ones only read through a getter, then calls
			// CryptoPrefs.Save once.
			foreach(KeyValuePair<string, int> p in saveDataInt)
			{
				CryptoPrefs.SetInt(p.Key, p.Value);
			}
			foreach(KeyValuePair<string, float> p in saveDataFloat)
			{
				CryptoPrefs.SetFloat(p.Key, p.Value);
			}
			foreach(KeyValuePair<string, string> p in saveDataString)
			{
				CryptoPrefs.SetString(p.Key, p.Value);
			}

			CryptoPrefs.Save();
		}

		public static void DeleteAll()
		{
			saveDataInt.Clear();
			saveDataFloat.Clear();
			saveDataString.Clear();
			CryptoPrefs.DeleteAll();
			// Also wipes plain PlayerPrefs, so every key stored there is removed, not only these
			// entries.
			PlayerPrefs.DeleteAll();
			Debug.Log("<color=purple>[SaveDataUtility] Delete All SaveData</color>");
		}

		private static string KeyToKeystring(SaveData.SaveDataType key, string key2 = null)
		{
			// Null and empty key2 map to the same key: SaveDataType.Player with null gives
			// "Player:".
			if (key2 == null)
			{
				key2 = string.Empty;
			}
			return string.Format("{0}:{1}", key.ToString(), key2);
		}
	}

}
