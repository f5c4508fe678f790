/*
 * Holds the game-wide settings (language, mute flags, volumes, window size and full screen,
 * message speeds and battle speed) together with the lists of unlocked CG and talk entries.
 * Setters serialize the whole object under the System key with an empty second key and flush
 * SaveDataUtility. Most of them skip that save when the new value equals the old one. Unlock
 * queries also return true once SetAllOpended has been called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using System;
using System.Linq;
using System.Collections.Generic;

namespace GALDARA.Jalvirio.Core
{
	[Serializable]
	public class SystemData
	{
		[SerializeField]
		private GameSetting.Message.Language language;

		[SerializeField]
		private bool seMute;

		[SerializeField]
		private bool bgmMute;

		[SerializeField]
		private bool voiceMute;

		[SerializeField]
		private float mainVolume = 1.0f;

		[SerializeField]
		private float seVolume = 1.0f;

		[SerializeField]
		private float bgmVolume = 1.0f;

		[SerializeField]
		private float voiceVolume = 1.0f;

		[SerializeField]
		private GameSetting.Display.DisplayWindowSize displayWindowSize = GameSetting.Display.DisplayWindowSize.Size_1080;

		[SerializeField]
		private bool isFullScreen;

		/// <summary>CG開放フラグ リスト</summary>
		[SerializeField]
		private List<string> cgOpenList = new List<string>();

		/// <summary>会話開放フラグ リスト</summary>
		[SerializeField]
		private List<string> talkOpenList = new List<string>();

		/// <summary>CG・Talk全開放フラグ</summary>
		[SerializeField]
		private bool isAllOpended = false;

		/// <summary>会話UIの文字送り速度</summary>
		[SerializeField]
		private float talkMessageNextPageSpeed = 0.5f;

		[SerializeField]
		private float talkMessageDisplaySpeed = 0.5f;

		[SerializeField]
		private int battleSpeedIndex = 0;


		public SystemData()
		{
			// 初期開放してないCG, Talk一覧
			this.cgOpenList = new List<string>(32);
			// Replaces the field initializers' lists with ones pre-sized for 32 entries; both
			// start empty.
			this.talkOpenList = new List<string>(32);
		}


		/// <summary>開放フラグをトゥルーにする</summary>
		public void SetAllOpended()
		{
			// Saves even when the flag was already set.
			this.isAllOpended = true;

			Save();
		}

		public bool IsAllOpened()
		{
			return this.isAllOpended;
		}


		public void SetCgOpened(string cgName)
		{
			// A duplicate name is ignored and causes no save.
			if (cgOpenList.Contains(cgName)) return;

			cgOpenList.Add(cgName);

			Save();
		}

		public bool GetCgOpened(string cgName)
		{
			// 開放済みCGリストに含まれているかすべて開放されている
			return (this.cgOpenList.Contains(cgName) || this.IsAllOpened());
		}


		public void SetTalkOpended(string talkAssetName)
		{
			// 会話開放フラグリストに要素がないとき
			if (!talkOpenList.Contains(talkAssetName))
			{
				// フラグリストに要素が登録されていないとき
				talkOpenList.Add(talkAssetName);

				Save();
			}
		}

		public bool GetTalkOpended(string talkAssetName)
		{
			return (this.talkOpenList.Contains(talkAssetName) || this.IsAllOpened());
		}

		public float GetMainVolume()
		{
			return mainVolume;
		}

		public void SetMainVolume(float newVolume)
		{
			// The float comparison is exact, so only an identical value skips the save.
			if (mainVolume == newVolume) return;

			mainVolume = newVolume;
			Save();
		}

		#region SE
		public bool GetSeMute()
		{
			return seMute;
		}

		public bool SetSeMute(bool value)
		{
			// Returns the value now held, whether or not it changed.
			if (seMute == value) return value;
			seMute = value;
			Save();
			return seMute;
		}

		public float GetSeVolume()
		{
			return seVolume;
		}

		public float SetSeVolume(float volume)
		{
			if (seVolume == volume) return seVolume;
			seVolume = volume;
			Save();
			return seVolume;
		}
		#endregion

		#region BGM
		public bool GetBgmMute()
		{
			return bgmMute;
		}

		public bool SetBgmMute(bool value)
		{
			if (bgmMute == value) return value;
			bgmMute = value;
			Save();
			return bgmMute;
		}

		public float GetBgmVolume()
		{
			return bgmVolume;
		}

		public float SetBgmVolume(float volume)
		{
			if (bgmVolume == volume) return bgmVolume;
			bgmVolume = volume;
			Save();
			return bgmVolume;
		}
		#endregion

		#region Voice
		public bool GetVoiceMute()
		{
			return voiceMute;
		}

		public bool SetVoiceMute(bool value)
		{
			if (voiceMute == value) return value;
			voiceMute = value;
			Save();
			return voiceMute;
		}

		public float GetVoiceVolume()
		{
			return voiceVolume;
		}

		public float SetVoiceVolume(float volume)
		{
			if (voiceVolume == volume) return voiceVolume;
			voiceVolume = volume;
			Save();
			return voiceVolume;
		}
		#endregion

		/* =============== Language =============== */

		public GameSetting.Message.Language GetLanguage()
		{
			return language;
		}

		public GameSetting.Message.Language SetLanguage(GameSetting.Message.Language targetLanguage)
		{
			// Returns the language in effect after the call, so callers can use the result
			// directly.
			if (targetLanguage == language) return language;
			language = targetLanguage;
			Save();
			return language;
		}

		public float GetTalkMessageNextPageSpeed()
		{
			return talkMessageNextPageSpeed;
		}

		public float SetTalkMessageNextPageSpeed(float speed)
		{
			// Returns the requested speed, which equals the stored one on both paths.
			if (talkMessageNextPageSpeed == speed) return speed;
			talkMessageNextPageSpeed = speed;
			Save();
			return speed;
		}

		public float GetTalkMessageDisplaySpeed()
		{
			return this.talkMessageDisplaySpeed;
		}

		public void SetTalkMessageDisplaySpeed(float newSpeed)
		{
			if (talkMessageDisplaySpeed == newSpeed) return;
			talkMessageDisplaySpeed = newSpeed;
			Save();
		}

		public GameSetting.Display.DisplayWindowSize GetWindowSize()
		{
			return displayWindowSize;
		}

		public void SetWindowSize(GameSetting.Display.DisplayWindowSize newSize)
		{
			// Saves only on change; the window itself is not resized here.
			if (displayWindowSize == newSize) return;
			displayWindowSize = newSize;
			Save();
		}

		public bool GetIsFullScreen()
		{
			return isFullScreen;
		}

		public void SetIsFullScreen(bool newIsFullScreen)
		{
			if (isFullScreen == newIsFullScreen) return;
			isFullScreen = newIsFullScreen;
			Save();
		}

		public void SetBattleSpeed(int speedDataIndex)
		{
			// Unlike the other setters, this saves even when the index is unchanged.
			this.battleSpeedIndex = speedDataIndex;
			Save();
		}

		public int GetBattleSpeed()
		{
			return this.battleSpeedIndex;
		}

		private void Save()
		{
			// Passing string.Empty as the second key gives the key "System:". This call also
			// flushes any other values pending in SaveDataUtility's cache.
			SaveDataUtility.SetData(GameSetting.SaveData.SaveDataType.System, string.Empty, this);
			SaveDataUtility.Save();
		}
	}

}
