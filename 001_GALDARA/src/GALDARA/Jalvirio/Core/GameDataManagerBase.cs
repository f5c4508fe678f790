/*
 * Holds the game's system settings and the current player save, and is reached through the global
 * manager singleton. Setup loads the system data; the load decides language only when no saved
 * system data exists. Player data is created new, loaded from a numbered save slot, saved, and set
 * back to null on a return to title. The Save methods need Player to have been set first by
 * CreatePlayerData or LoadPlayerData.
 */
using System.Collections;
using UnityEngine;

namespace GALDARA.Jalvirio.Core
{
    public abstract class GameDataManagerBase : MonoBehaviour
    {
        /// <summary>
        /// True only when the global singleton is valid and its Data resolves to a live component,
        /// using Unity's bool conversion for objects.
        /// </summary>
        public static bool IsValid => Singleton<GameGlobalManagerBase>.IsValid() && Singleton<GameGlobalManagerBase>.I.Data;

        /// <summary>
        /// Returns null when the global manager is not valid, so callers check IsValid or test for
        /// null first.
        /// </summary>
        public static GameDataManagerBase I
        {
            get
            {
                if (!Singleton<GameGlobalManagerBase>.IsValid())
                    return null;

                return Singleton<GameGlobalManagerBase>.I.Data;
            }
        }

        public SystemData System { get; private set; }
        public PlayerData Player { get; private set; }

        /// <summary>
        /// Called from GameGlobalManagerBase.Start after the Resource setup and before the Message
        /// setup, which reads System's language, so System must be loaded by the time this
        /// finishes.
        /// </summary>
        public virtual IEnumerator Setup()
        {
            yield return LoadSystemData();
        }

        public void CreatePlayerData()
        {
            Player = new PlayerData();
        }

        public void LoadPlayerData(int saveIndex)
        {
            Player = PlayerData.Load(saveIndex);
        }

        public void SavePlayerData()
        {
            Player.Save();
        }

        public void SavePlayerData(int saveIndex)
        {
            Player.Save(saveIndex);
        }

        public bool CheckPlayerDataExists(int saveIndex)
        {
            return PlayerData.CheckExists(saveIndex);
        }

        /// <summary>
        /// Afterwards Player is null until CreatePlayerData or LoadPlayerData runs again.
        /// </summary>
        public void ResetPlayerDataToTitle()
        {
            Player = null;
        }

        protected IEnumerator LoadSystemData()
        {
            // Both branches read the data the same way; only the unsaved branch also picks a
            // language.
            if (SaveDataUtility.IsSavedData<SystemData>(GameSetting.SaveData.SaveDataType.System))
            {
                System = SaveDataUtility.GetData<SystemData>(GameSetting.SaveData.SaveDataType.System);
            }
            else // 保存されていなかった場合
            {
                // デフォルトデータを取得する
                System = SaveDataUtility.GetData<SystemData>(GameSetting.SaveData.SaveDataType.System);
                // Device languages not listed here fall through to English, so French or the
                // generic SystemLanguage.Chinese both give English.
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.ChineseSimplified:
                        System.SetLanguage(GameSetting.Message.Language.Chinese_Simplified);
                        break;
                    case SystemLanguage.ChineseTraditional:
                        System.SetLanguage(GameSetting.Message.Language.Chinese_Traditional);
                        break;
                    case SystemLanguage.Japanese:
                        System.SetLanguage(GameSetting.Message.Language.Japanese);
                        break;
                    case SystemLanguage.Korean:
                        System.SetLanguage(GameSetting.Message.Language.Korean);
                        break;
                    case SystemLanguage.Spanish:
                        System.SetLanguage(GameSetting.Message.Language.Spanish);
                        break;
                    case SystemLanguage.English:
                    default:
                        System.SetLanguage(GameSetting.Message.Language.English);
                        break;
                }
            }
            // Finishes in a single step, so a caller yielding on Setup never waits more than one
            // call.
            yield break;
        }
    }
}
