/*
 * Asset that pairs an Audio_ID with its clip; SoundUtility loads one of these for each sound
 * effect or voice ID.
 */
using UnityEngine;
using static GameSetting.Sound;

namespace GALDARA.Jalvirio.Core
{
    [CreateAssetMenu(menuName = "ScriptableObject/Sound/AudioData")]
    public class AudioData : ScriptableObject
    {
        public Audio_ID ID;
        public AudioClip Clip;
    }
}
