/*
 * Plays one sound effect, chosen in the inspector, on a loop through the global sound manager and
 * keeps the returned AudioSource so that volume and stopping apply to it. PlaySE does nothing
 * while a source is held or while the manager is invalid; Stop and OnDestroy let go of the source.
 */
using static GameSetting.Sound;
using UnityEngine;

namespace GALDARA.Jalvirio.Core
{
    /// <summary>
    /// 効果音を演出で使いたいとき用。
    /// </summary>
    public class SoundEffectPlayer : MonoBehaviour
    {
        [SerializeField]
        private Audio_ID effectSE_ID = default;
        public Audio_ID EffectSE_ID
        {
            get { return this.effectSE_ID; }
        }

        /// <summary>
        /// Held between PlaySE and Stop; while it is set, PlaySE does nothing.
        /// </summary>
        private AudioSource audioSource;

        public void PlaySE()
        {
            if (GameSoundManager.IsValid && this.audioSource == null)
            {
                this.audioSource = GameSoundManager.I.PlaySE(this.effectSE_ID, 1f, 1f, true, false);
            }
        }

        public void Volume(float value)
        {
            // Ignored while no source is held.
            if (this.audioSource != null)
            {
                this.audioSource.volume = value;
            }
        }

        public void Stop()
        {
            // PlaySE asks for a loop, so the sound plays until this Stop, which clears the source
            // for the next PlaySE.
            if (this.audioSource != null && this.audioSource.isPlaying)
            {
                this.audioSource.Stop();
                this.audioSource.clip = null;
                this.audioSource = null;
            }
        }

        private void OnDestroy()
        {
            this.Stop();
        }
    }
}
