/*
 * A toggle button: each click flips a boolean state, swaps the button image between the enabled
 * and disabled sprites, and raises OnStateChanged. The serialized stateValue sets the starting
 * state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

namespace GALDARA.Jalvirio.Core
{
    // Button押すたびに切り替わるようなボタン
    public class UiSwitchButton : UiAudioButton
    {
        [SerializeField] private Sprite enableStateSprite;
        [SerializeField] private Sprite disableStateSprite;
        [SerializeField] private bool stateValue;

        public Action OnStateChanged;

        public bool GetState() => this.stateValue;
        protected override void Awake()
        {
            base.Awake();
            // The toggle listener is added in Awake, so clicks toggle the state only after Awake
            // has run.
            this.onClick.AddListener(() => SetState(!this.stateValue));
            // SetState returns early for the same value, so the state's sprite is put in place first.
            this.image.sprite = stateValue ? this.enableStateSprite : this.disableStateSprite;
            // SetState returns early here because the value does not change, so OnStateChanged is
            // not raised at startup.
            SetState(stateValue);
        }

        public void SetState(bool value)
        {
            // Setting the current value does nothing: the sprite stays and no event fires, so
            // listeners see only real changes.
            if (value == stateValue)
            {
                return;
            }
            stateValue = value;
            this.image.sprite = stateValue ? this.enableStateSprite : this.disableStateSprite;
            this.OnStateChanged?.Invoke();
        }
    }
}
