/*
 * A button that plays a configurable sound effect on every click and reports that sound as the
 * only audio it uses.
 */
using UnityEngine.Events;
using UnityEngine.UI;

namespace GALDARA.Jalvirio.Core
{
    [UnityEngine.AddComponentMenu("UI/AudioButton", 31)]
    public class UiAudioButton : Button, IVocal
    {
        [UnityEngine.SerializeField] private GameSetting.Sound.Audio_ID onClickSE = GameSetting.Sound.Audio_ID.ButtonClickYes;

        protected override void Awake()
        {
            base.Awake();
            // The listener is added at runtime, so it runs alongside any onClick listeners set in
            // the inspector; the sound plays only when a sound manager exists.
            onClick.AddListener(PlayClickSE);
        }

        private void PlayClickSE()
        {
            if (GameSoundManager.IsValid)
            {
                GameSoundManager.I.PlaySE(onClickSE);
            }
        }

        public GameSetting.Sound.Audio_ID[] GetUsedAudio()
        {
            return new GameSetting.Sound.Audio_ID[] { onClickSE };
        }
    }
}
