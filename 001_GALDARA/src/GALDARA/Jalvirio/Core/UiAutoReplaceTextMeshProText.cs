/*
 * The TextMeshPro counterpart of the auto-replacing text. It registers with the UI manager for
 * language changes and, on each one, swaps in the language's TMP font asset and reloads the
 * message for its stored key. It keeps no format argument, so language changes always show the
 * plain message. ChangeTextByKey ignores None and the current key. ChangeText writes text without
 * touching the key, so the next language change replaces that text unless the key is None.
 */
using UnityEngine;
using System.Diagnostics;
using System;
using TMPro;

namespace GALDARA.Jalvirio.Core
{
    [AddComponentMenu("Mesh/TextMeshPro - AutoReplaceText", 11)]
    public class UiAutoReplaceTextMeshProText : TextMeshProUGUI
    {
        [SerializeField] private string messageKeyString = MessageType.None.ToString();

        protected override void Start()
        {
            base.Start();

            if (GameUiManager.IsValid)
            {
                GameUiManager.I.AddLanguageChangedCallBack(UpdateTextLanguage, true);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (GameUiManager.IsValid)
            {
                GameUiManager.I.RemoveLanguageChangedCallBack(UpdateTextLanguage);
            }
        }

        private void UpdateTextLanguage(MessageData messageData)
        {
            try
            {
                // The font asset changes even when the key is None.
                font = messageData.GetTMP_FontAsset();
                var key = GetMessageKey();
                if (key != MessageType.None)
                {
                    // A None key leaves the text untouched, so text set with ChangeText survives
                    // language changes.
                    text = messageData.GetMessage(key);
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogErrorFormat("[UiAutoReplaceText - UpdateTextLanguage] {0}", e.GetType().ToString());
            }
        }

        /// <summary>
        /// 取得所設定的語系鍵.
        /// </summary>
        public MessageType GetMessageKey()
        {
            // An empty key is normalised to None before parsing.
            if (string.IsNullOrEmpty(messageKeyString))
            {
                messageKeyString = MessageType.None.ToString();
            }

            var result = MessageType.None;

            try
            {
                // A name that is not a MessageType member throws; the exception is logged and None
                // is returned.
                result = (MessageType)Enum.Parse(typeof(MessageType), messageKeyString);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(e);
            }

            return result;
        }

        /// <summary>
        /// 改變文字内容
        /// </summary>
        /// <param name="key"></param>
        public void ChangeTextByKey(MessageType key)
        {
            // Choosing the key already shown does nothing, so the text is not reloaded.
            if (key == GetMessageKey())
            {
                return;
            }

            // None is rejected, keeping the previous key and text.
            if (key == MessageType.None)
            {
                return;
            }

            messageKeyString = key.ToString();
            // Requires GameMessageManager.I to be available.
            text = GameMessageManager.I.GetMessage(key);
        }

        /// <summary>
        /// Sets raw text while the stored key stays as it is.
        /// </summary>
        public void ChangeText(string target)
        {
            text = target;
        }
    }
}
