/*
 * Asset that pairs a BGM_ID with its clip; SoundUtility.LoadBgmAudioData loads one of these per
 * ID.
 */
using UnityEngine;
using static GameSetting.Sound;

namespace GALDARA.Jalvirio.Core
{
    [CreateAssetMenu(menuName = "ScriptableObject/Sound/BgmData")]
    public class BgmData : ScriptableObject
    {
        public BGM_ID id;
        public AudioClip clip;
    }
}
