/*
 * Loads sound assets through GameResourceManager and converts linear volume to decibels. Each
 * loader builds a resource path from a GameSetting format string and the ID's enum name and
 * requests the ScriptableObject through GameResourceManager's callback. It logs an error when
 * nothing is found and still hands the result, possibly null, to onLoaded. When
 * GameResourceManager is not valid, the loaders return without calling onLoaded.
 */
using System;
using UnityEngine;
using static GameSetting.Sound;
using static GameSetting;

namespace GALDARA.Jalvirio.Core
{
    public static class SoundUtility
    {
        /// <summary>
        /// SEのオーディオデータをロードする関数
        /// </summary>
        /// <param name="audioId"></param>
        /// <param name="onLoaded"></param>
        public static void LoadSeAudioData(Audio_ID audioId, Action<AudioData> onLoaded)
        {
            // The enum member's name fills {0}, so renaming an Audio_ID member changes which asset
            // path is requested.
            var audioDataPath = string.Format(AudioDataSePathFormmat, audioId.ToString());
            if (!GameResourceManager.IsValid) { return; }
            GameResourceManager.I.LoadScriptableObjectData(audioDataPath, (AudioData audioData) =>
            {
                if (audioData == null)
                {
                    Debug.LogErrorFormat("[SoundUtility - LoadSeAudioData] Can't find the se audioData. (path = {0})", audioDataPath);
                }

                // onLoaded also receives null, so callers have to handle a missing asset.
                onLoaded.InvokeIfNotNull(audioData);
            });
        }

        /// <summary>
        /// BGMのオーディオデータをロードする関数
        /// </summary>
        /// <param name="audioId"></param>
        /// <param name="onLoaded"></param>
        public static void LoadBgmAudioData(BGM_ID audioId, Action<BgmData> onLoaded)
        {
            // None means no BGM, so this returns without loading anything and without calling
            // onLoaded.
            if (audioId == BGM_ID.None) { return; }
            var audioDataPath = string.Format(AudioDataBgmPathFormat, audioId.ToString());
            if (!GameResourceManager.IsValid) { return; }
            GameResourceManager.I.LoadScriptableObjectData(audioDataPath, (BgmData audioData) =>
            {
                if (audioData == null)
                {
                    Debug.LogErrorFormat("[SoundUtility - LoadBgmAudioData] Can't find the bgm audioData. (path = {0})", audioDataPath);
                }

                onLoaded.InvokeIfNotNull(audioData);
            });
        }

        public static void LoadVoiceAudioData(Audio_ID audioId, Action<AudioData> onLoaded)
        {
            // Same as the SE loader, but with the voice path format.
            var audioDataPath = string.Format(AudioDataVoicePathFormat, audioId.ToString());
            if (!GameResourceManager.IsValid) { return; }
            GameResourceManager.I.LoadScriptableObjectData(audioDataPath, (AudioData audioData) =>
            {
                if (audioData == null)
                {
                    Debug.LogErrorFormat("[SoundUtility - LoadVoiceAudioData] Can't find the se audioData. (path = {0})", audioDataPath);
                }

                onLoaded.InvokeIfNotNull(audioData);
            });
        }

        /// <summary>
        /// 20·log10 turns linear gain into decibels: 1 gives 0, 0.5 about -6.02, 0.1 gives -20, and
        /// 2 about +6.02. Log10 of 0 is negative infinity and of a negative number NaN; both become
        /// -80, the lowest level an AudioMixer volume goes to.
        /// </summary>
        public static float VolumeToDecibel(float volume)
        {
            var decibel = 20.0f * Mathf.Log10(volume);
            if (float.IsInfinity(decibel) || float.IsNaN(decibel))
            {
                return -80;
            }
            else
            {
                return decibel;
            }
        }
    }
}
