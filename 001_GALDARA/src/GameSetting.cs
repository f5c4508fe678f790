/*
 * Static game-wide settings grouped into nested classes: scene, window size, save data and
 * currency enums, the grid unit size, message languages with their resource path, and sound IDs,
 * resource paths and pool size. MessageDataPath is the only member that computes a value; the rest
 * are constants, enums and one mutable static field.
 */
using UnityEngine;
using GALDARA.Jalvirio.Core;

// Gameで使われる用語はGameSettingから取ること
public static class GameSetting
{
    // Scene
    public static class Scene
    {
        public enum GameSceneType
        {
            /// <summary>
            /// None is -1, so Title is 0 and a default-valued GameSceneType is Title, not None.
            /// </summary>
            None = -1,

            Title,

            OutGameMain,
            InGameMain,

            Battle,
            Talk,
        }
    }

    public static class Display
    {
        public enum DisplayWindowSize
        {
            Size_720,
            Size_1080,
            Size_2560
        }
    }

    // Model
    public static class Model
    {
        public const float GridUnitSize = 1f;
    }

    // SaveData
    public static class SaveData
    {
        public enum SaveDataType
        {
            System,
            Player
        }
    }

    public static class Message
    {
        public enum Language
        {
            Japanese,
            Chinese_Simplified,
            Chinese_Traditional,
            English,
            Korean,
            Spanish
        }

        public const string MessageDataPathFormat = "Message/{0}";
        public static string MessageDataPath(Language targetLanguage)
        {
            // The enum member's name is used as it stands, so English gives "Message/English", and
            // renaming a Language member changes its path.
            return string.Format(MessageDataPathFormat, targetLanguage.ToString());
        }

        /// <summary>
        /// This is a mutable static field rather than a constant, so a change at run time is seen
        /// by every reader.
        /// </summary>
        public static float TalkMessageDisplaySpeed = 1;
    }

    public static class Currency
    {
        public enum CurrencyType
        {
            Coin,
        }
    }
    public static class Sound
    {
        /// <summary>
        /// The explicit values keep each ID's number fixed when members are added or reordered, and
        /// the values are grouped in ranges by the section comments.
        /// </summary>
        public enum Audio_ID : uint
        {
            None = 0,

            // CommonUI
            ButtonClickYes = 1,
            ButtonClickNo = 2,
            ButtonClickStartGame = 3,

			ButtonClickCoin = 10,

			FadeCommonIn = 101,
			FadeCommonOut = 102,

            // Battle
            Battle_None = 1000,

            Battle_Fire = 1001,
            Battle_Water = 1002,
            Battle_Wind = 1003,
            Battle_Light = 1004,
            Battle_Dark = 1005,

            Battle_Heal = 1006,
            Battle_Block = 1007,
            Battle_Buff = 1008,

            Battle_Debuff = 1009,

            // Voice
            Voice1 = 2001,
            Voice2 = 2002,
            Voice3 = 2003,
            Voice4 = 2004,
            Voice5 = 2005,

            // Voice
            Ojo_Hello = 5000,
            Ojo_Laugh = 5001,
            Ojo_Angry_1 = 5002,
            Ojo_Angry_2 = 5003,

            Finish_1 = 5004,
            Finish_2 = 5005,
            Finish_3 = 5006,

            Camera = 5007,
        }

        /// <summary>
        /// BGM IDs are also fixed explicitly; BGM_MUTE is set at 99, apart from the numbered track
        /// ranges.
        /// </summary>
        public enum BGM_ID : uint
        {
            None = 0,

            BGM1 = 1,
            BGM2 = 2,

            BGM_Stage1 = 11,
            BGM_Stage2 = 12,
            BGM_Stage3 = 13,

            BGM_StageBoss = 14,

            BGM_Talk1 = 21,
            BGM_Talk2 = 22,
            BGM_Talk3 = 23,
            BGM_Talk4 = 24,
            BGM_Talk5 = 25,

            BGM_Bad = 26,
            BGM_H_Scene = 27,

            BGM_MUTE = 99,
        }

        /// <summary>
        /// Snapshots of the Sound/Main mixer, found by these names; the values must run 0..n-1.
        /// </summary>
        public enum SnapShot
        {
            Default,
        }

        public const int AudioPoolCount = 30; // 音源オブジェクトの生成数。同時再生音源数になるのでこれを増やすとメモリを消費する

        public const string AudioMixerPath = "Sound/Main";
        /// <summary>
        /// Each format has a single {0} slot, filled through string.Format in the same way as
        /// MessageDataPathFormat.
        /// </summary>
        public const string AudioDataSePathFormmat = "Sound/SE/AudioData/{0}";
        public const string AudioDataBgmPathFormat = "Sound/BGM/AudioData/{0}";
        public const string AudioDataVoicePathFormat = "Sound/Voice/AudioData/{0}";

        /// <summary>
        /// Voice1 to Voice5 are numbered 2001 to 2005, just above this value.
        /// </summary>
        public const uint VoiceEnumStartAt = 2000;
    }
}
