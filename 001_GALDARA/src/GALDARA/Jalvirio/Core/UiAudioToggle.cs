/*
 * A toggle that plays a sound and raises its own onClick event when its value changes, by default
 * only when it turns on. It tracks the previous value itself so it can recognise a real off-to-on
 * change.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GALDARA.Jalvirio.Core
{
    [UnityEngine.AddComponentMenu("UI/Toggle", 32)]
    public class UiAudioToggle : Toggle, IVocal
    {
        [SerializeField] private GameSetting.Sound.Audio_ID onClickSE = GameSetting.Sound.Audio_ID.ButtonClickYes;
        [SerializeField] private UnityEvent onClick = new UnityEvent();
        [SerializeField] private bool isInvokeOnlyIsOn = true;

        private bool lastOn;

        protected override void Awake()
        {
            base.Awake();

            this.lastOn = this.isOn;
            onValueChanged.AddListener(currentOn =>
            {
                var before = lastOn;
                // lastOn is updated before the filter below, so it follows every change, including
                // the ones that are ignored.
                lastOn = currentOn;

                // With isInvokeOnlyIsOn set, turning off, or a change event reporting on while it
                // was already on, is ignored; only an off-to-on change plays the sound and invokes
                // onClick.
                if (isInvokeOnlyIsOn && (!currentOn || before))
                {
                    return;
                }

                if (GameSoundManager.IsValid)
                {
                    GameSoundManager.I.PlaySE(onClickSE);
                }
                onClick.Invoke();
            });
        }

        public GameSetting.Sound.Audio_ID[] GetUsedAudio()
        {
            return new GameSetting.Sound.Audio_ID[] { onClickSE };
        }
    }
}
