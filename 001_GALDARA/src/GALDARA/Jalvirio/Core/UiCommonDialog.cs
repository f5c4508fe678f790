/*
 * A reusable dialog with a title, a body text, and either no buttons, Yes/No buttons or an OK
 * button. Callers use one of the two OpenDialog overloads: one takes plain strings, and the other
 * takes MessageType keys that GameMessageManager resolves, so the text follows the current
 * language. Both overloads set up the buttons and callbacks in InitDialog and then open the dialog
 * as an overlay. Each button click plays a click sound when the sound manager is valid, runs the
 * stored callback and then closes the dialog. isAutoDestroyOnClosed returns false, and fields from
 * the last opening stay until they are overwritten.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace GALDARA.Jalvirio.Core
{
    public class UiCommonDialog : DialogBase
    {
        public enum ButtonType
        {
            None,   // 開くときに指定しなければ何もないボタンになる
            YesAndNo,
            OK,
        }

        [SerializeField] private Text title;
        [SerializeField] private Text content;
        [SerializeField] private Button okButton;
        [SerializeField] private Text okText;
        [SerializeField] private Button yesButton;
        [SerializeField] private Text yesText;
        [SerializeField] private Button noButton;
        [SerializeField] private Text noText;
        [SerializeField] private VerticalLayoutGroup layoutGroup;

        /// <summary>
        /// The movement returned through uiMovement: a CommonUIMovement that uses a 0.25 s fade and
        /// slide.
        /// </summary>
        protected UiBase.UiMovementBase commonUIDialogMovement
            = new CommonUIMovement(0.25f);

        protected override UiBase.UiMovementBase uiMovement => commonUIDialogMovement;
        protected override bool isAutoDestroyOnClosed => false;

        private Action onClickOk;
        private Action<bool> onClickYesOrNo;
        /// <summary>
        /// These keys are kept so that a language change can fetch the text again; None means the
        /// text came from a string or was left empty.
        /// </summary>
        private MessageType titleMessage = MessageType.None;
        private MessageType contentMessage = MessageType.None;

        public void OpenDialog(string titleString, string contentString,
            ButtonType buttonType = ButtonType.None,
            UiBase.UiMovementBase uiMovement = null,
            Action<bool> onClickYesOrNo = null,
            Action onClickOk = null,
            Action onComplete = null)
        {
            // A null or empty string leaves the previous text in place; e.g. OpenDialog(null,
            // "Save?") keeps whatever title the last opening showed.
            if (!string.IsNullOrEmpty(titleString)) title.text = titleString;
            if (!string.IsNullOrEmpty(contentString)) content.text = contentString;
            InitDialog(buttonType, uiMovement, onClickYesOrNo, onClickOk);
            Open(UiOpenBehavior.Overlay, onComplete);
        }
        public void OpenDialog(MessageType titleMessage, MessageType contentMessage,
            ButtonType buttonType = ButtonType.None,
            UiBase.UiMovementBase uiMovement = null,
            Action<bool> onClickYesOrNo = null,
            Action onClickOk = null,
            Action onComplete = null)
        {
            // Both texts are cleared first, so a key of None shows an empty line instead of the
            // previous dialog's text.
            title.text = string.Empty;
            content.text = string.Empty;
            this.titleMessage = titleMessage;
            this.contentMessage = contentMessage;
            UpdateText();
            InitDialog(buttonType, uiMovement, onClickYesOrNo, onClickOk);
            Open(UiOpenBehavior.Overlay, onComplete);
        }
        private void InitDialog(ButtonType buttonType = ButtonType.None,
            UiBase.UiMovementBase uiMovement = null,
            Action<bool> onClickYesOrNo = null,
            Action onClickOk = null)
        {
            // When no movement is passed, commonUIDialogMovement is replaced with a new default
            // CommonUIMovement (0.25 s, with both fade and move on).
            if (uiMovement == null)
            {
                commonUIDialogMovement = new CommonUIMovement();
            }
            // Both callbacks are overwritten on every opening, so passing null clears any handler
            // left from an earlier use.
            this.onClickOk = onClickOk;
            this.onClickYesOrNo = onClickYesOrNo;

            // Each case sets all three buttons explicitly, so no button stays visible from a
            // previous ButtonType.
            switch (buttonType)
            {
                case ButtonType.None:
                    okButton.gameObject.SetActiveCheck(false);
                    yesButton.gameObject.SetActiveCheck(false);
                    noButton.gameObject.SetActiveCheck(false);
                    break;
                case ButtonType.YesAndNo:
                    okButton.gameObject.SetActiveCheck(false);
                    yesButton.gameObject.SetActiveCheck(true);
                    noButton.gameObject.SetActiveCheck(true);
                    break;
                case ButtonType.OK:
                    okButton.gameObject.SetActiveCheck(true);
                    yesButton.gameObject.SetActiveCheck(false);
                    noButton.gameObject.SetActiveCheck(false);
                    break;
            }
            // The vertical layout is recalculated right after the buttons change visibility, so
            // the group re-arranges without waiting for the next layout pass.
            if (layoutGroup != null) layoutGroup.SetLayoutVertical();
        }

        /// <summary>
        /// Every handler runs in the same order: sound, then callback, then Close. The callback
        /// therefore runs before the closing animation starts.
        /// </summary>
        public void OnClickOk()
        {
            if (GameSoundManager.IsValid)
            {
                GameSoundManager.I.PlaySE(GameSetting.Sound.Audio_ID.ButtonClickYes);
            }
            onClickOk?.InvokeIfNotNull();
            Close();
        }
        public void OnClickYes()
        {
            if (GameSoundManager.IsValid)
            {
                GameSoundManager.I.PlaySE(GameSetting.Sound.Audio_ID.ButtonClickYes);
            }
            // OnClickYes and OnClickNo share one callback and pass true or false to it; if no
            // callback was given, the dialog only closes.
            onClickYesOrNo?.InvokeIfNotNull(true);
            Close();
        }
        public void OnClickNo()
        {
            if (GameSoundManager.IsValid)
            {
                GameSoundManager.I.PlaySE(GameSetting.Sound.Audio_ID.ButtonClickYes);
            }
            onClickYesOrNo?.InvokeIfNotNull(false);
            Close();
        }

        protected override void OnClosed()
        {
            // The keys are reset so that a language change while the dialog is closed does not
            // refill the title and body; the button labels are still refreshed.
            titleMessage = MessageType.None;
            contentMessage = MessageType.None;
            base.OnClosed();
        }

        private void UpdateText()
        {
            // Only keys other than None are looked up, while each button label is refreshed
            // whenever its Text field is assigned.
            if (titleMessage != MessageType.None) GameMessageManager.I.SetTextMessage(this.title, titleMessage);
            if (contentMessage != MessageType.None) GameMessageManager.I.SetTextMessage(this.content, contentMessage);
            if (okText) GameMessageManager.I.SetTextMessage(okText, MessageType.Ok);
            if (yesText) GameMessageManager.I.SetTextMessage(yesText, MessageType.Yes);
            if (noText) GameMessageManager.I.SetTextMessage(noText, MessageType.No);
        }

        /// <summary>
        /// Runs on a language change; the new message data passed in is not read, and UpdateText
        /// fetches the text for the current keys again.
        /// </summary>
        protected override void UpdateTextLanguage(MessageData newMessageData) => UpdateText();

        protected override void OnRelease() {}
    }
}
