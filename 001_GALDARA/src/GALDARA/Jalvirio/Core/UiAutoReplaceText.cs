/*
 * A legacy Text that fills itself from a message key stored as a string, and re-applies its font
 * and text whenever the UI manager reports a language change. ChangeTextByKey sets the key and an
 * optional format argument. The argument is cached, so later language changes format the new
 * language's message with the same argument. The key string is parsed into MessageType on each
 * use; a string that does not parse falls back to None, which leaves the text unchanged.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;

namespace GALDARA.Jalvirio.Core
{
    [AddComponentMenu("UI/Legacy/UiAutoReplaceText", 101)]
    public class UiAutoReplaceText : Text
    {
        /// <summary>
        /// Kept as the enum member's name and converted by GetMessageKey each time it is needed.
        /// </summary>
        [SerializeField] private string messageKeyString = MessageType.None.ToString();

        private object cacheParam;

        protected override void Start()
        {
            base.Start();

            if (GameUiManager.IsValid)
            {
                // Registration happens only if the UI manager exists at Start; it is removed again
                // in OnDestroy.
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
                // The font changes even when the key is None, so text set directly still switches
                // to the language's font.
                font = messageData.GetFont();
                var key = GetMessageKey();

                if (key != MessageType.None)
                {
                    if (cacheParam != null)
                    {
                        // For example, a message "Level {0}" with cacheParam 5 becomes "Level 5".
                        text = string.Format(messageData.GetMessage(key), cacheParam);
                    }
                    else
                    {
                        text = messageData.GetMessage(key);
                    }
                }
            }
            catch (Exception e)
            {
                // Only the exception type is logged; if lookup or formatting throws, the previous
                // text stays in place.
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
            // Clears the cached argument, so later language changes show the plain message.
            messageKeyString = key.ToString();
            text = GameMessageManager.I.GetMessage(key);
            cacheParam = null;
        }

        /// <summary>
        /// 改變文字内容
        /// </summary>
        /// <param name="key"></param>
        /// <param name="arg"></param>
        public void ChangeTextByKey(MessageType key, object arg)
        {
            messageKeyString = key.ToString();
            // Requires GameMessageManager.I to be available; the argument is kept for reformatting
            // on language changes.
            text = GameMessageManager.I.GetMessage(key, arg);
            cacheParam = arg;
        }
    }
}
