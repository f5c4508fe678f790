/*
 * Keeps the MessageData asset for the active language and reads messages and the font from it for
 * UI Text. On a language change, the new asset is loaded through GameResourceManager while all
 * input is blocked, and then subscribers are told. At setup, the language saved in
 * GameDataManagerBase wins over the parameter. Lookups give an empty string, or a null font, while
 * no data is loaded.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace GALDARA.Jalvirio.Core
{
    /// <summary>
    /// メッセージマネージャ
    /// </summary>
    public class GameMessageManager : MonoBehaviour
    {
        [SerializeField]
        private MessageData messageData;
        public MessageData MessageData => messageData;

        public static bool IsValid => Singleton<GameGlobalManagerBase>.IsValid() && Singleton<GameGlobalManagerBase>.I.Message;

        public static GameMessageManager I
        {
            get
            {
                if (!Singleton<GameGlobalManagerBase>.IsValid())
                    return null;

                return Singleton<GameGlobalManagerBase>.I.Message;
            }
        }

        /// <summary>
        /// 言語が切り替わったときのコールバック
        /// </summary>
        public event Action<MessageData> OnLanguageChanged;

        /// <summary>
        /// The Japanese default is used only when no data manager is valid.
        /// </summary>
        public IEnumerator Setup(GameSetting.Message.Language initLanguage = GameSetting.Message.Language.Japanese)
        {
            // ゲームデ－タがあれば、セーブされた言語に変更する

            if (GameDataManagerBase.IsValid)
                yield return ChangeLanguageAsync(GameDataManagerBase.I.System.GetLanguage());
            else
                yield return ChangeLanguageAsync(initLanguage);
        }

        /// <summary>
        /// Drops the asset reference when this component is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            if (messageData)
                messageData = null;
        }

        public void AddLanguageChangedCallBack(Action<MessageData> callBack)
        {
            if (callBack == null)
                return;

            // Removing before adding keeps registration single, so subscribing the same delegate
            // twice still gives one call per change.
            OnLanguageChanged -= callBack;
            OnLanguageChanged += callBack;
        }

        public void RemoveLanguageChangedCallBack(Action<MessageData> callBack)
        {
            if (callBack == null)
                return;

            OnLanguageChanged -= callBack;
        }

        /// <summary>
        /// 言語を変更する
        /// </summary>
        /// <param name="targetLanguage"></param>
        public void ChangeLanguage(GameSetting.Message.Language targetLanguage)
        {
            // セーブデータが存在しなかった場合は終了
            if (!GameDataManagerBase.IsValid)
                return;

            // 言語設定を更新しようとしてる言語と同じなら終了
            if (targetLanguage == GameDataManagerBase.I.System.GetLanguage())
                return;

            // 言語変更して、直ちにSaveDataに保存
            GameDataManagerBase.I.System.SetLanguage(targetLanguage);
            // Returns without effect when no data manager is valid or the language is unchanged.
            // Otherwise the choice is written to System before loading begins, and the load runs
            // as a coroutine on this object, so the caller does not wait and OnLanguageChanged
            // fires in a later frame.
            StartCoroutine(ChangeLanguageAsync(targetLanguage));
        }

        /// <summary>
        /// Textコンポーネントにメッセージを設定する
        /// </summary>
        /// <param name="targetText"></param>
        /// <param name="targetMessage"></param>
        public void SetTextMessage(Text targetText, MessageType targetMessage)
        {
            // A null Text is skipped without touching the font.
            if (targetText == null)
                return;

            // Falls back to an empty string when no MessageData is loaded.
            targetText.text = GetMessage(targetMessage);

            // The font is replaced only when the data supplies one; otherwise the Text keeps its
            // current font.
            if (GetFont() != null)
                targetText.font = GetFont();
        }

        /// <summary>
        /// Textコンポーネントにメッセージを設定する
        /// </summary>
        /// <param name="targetText"></param>
        /// <param name="targetMessage"></param>
        /// <param name="str1"></param>
        public void SetTextMessage(Text targetText, MessageType targetMessage, object str1)
        {
            if (targetText == null)
                return;

            // The stored text is a format string, so a message "{0} gold" with str1 = 100 becomes
            // "100 gold".
            targetText.text = string.Format(messageData.GetMessage(targetMessage), str1);

            if (GetFont() != null)
                targetText.font = GetFont();
        }

        /// <summary>
        /// Textコンポーネントにメッセージを設定する
        /// </summary>
        /// <param name="targetText"></param>
        /// <param name="targetMessage"></param>
        /// <param name="str1"></param>
        /// <param name="str2"></param>
        public void SetTextMessage(Text targetText, MessageType targetMessage, object str1, object str2)
        {
            if (targetText == null)
                return;

            targetText.text = string.Format(messageData.GetMessage(targetMessage), str1, str2);

            if (GetFont() != null)
                targetText.font = GetFont();
        }

        /// <summary>
        /// メッセージを取得
        /// </summary>
        /// <param name="targetMessage"></param>
        /// <returns></returns>
        public string GetMessage(MessageType targetMessage)
        {
            // No data loaded gives an empty string rather than an exception.
            if (messageData == null)
                return string.Empty;

            return messageData.GetMessage(targetMessage);
        }

        /// <summary>
        /// メッセージを取得
        /// </summary>
        /// <param name="targetMessage"></param>
        /// <param name="str1"></param>
        /// <returns></returns>
        public string GetMessage(MessageType targetMessage, object str1)
        {
            if (messageData == null)
                return string.Empty;

            // Placeholders are filled in order: "{0} of {1}" with 3 and 5 gives "3 of 5" in the
            // two-argument overload.
            return string.Format(messageData.GetMessage(targetMessage), str1);
        }

        /// <summary>
        /// メッセージを取得
        /// </summary>
        /// <param name="targetMessage"></param>
        /// <param name="str1"></param>
        /// <param name="str2"></param>
        /// <returns></returns>
        public string GetMessage(MessageType targetMessage, object str1, object str2)
        {
            if (messageData == null)
                return string.Empty;

            return string.Format(messageData.GetMessage(targetMessage), str1, str2);
        }

        /// <summary>
        /// メッセージを取得
        /// </summary>
        /// <param name="targetMessage"></param>
        /// <param name="str1"></param>
        /// <param name="str2"></param>
        /// <param name="str3"></param>
        /// <returns></returns>
        public string GetMessage(MessageType targetMessage, object str1, object str2, object str3)
        {
            if (messageData == null)
                return string.Empty;

            return string.Format(messageData.GetMessage(targetMessage), str1, str2, str3);
        }

        /// <summary>
        /// フォントを取得する
        /// </summary>
        /// <returns></returns>
        public Font GetFont()
        {
            // No data loaded gives a null font, which SetTextMessage treats as keeping the
            // existing font.
            if (messageData == null)
                return null;

            return messageData.GetFont();
        }

        /// <summary>
        /// Skips the reload when the asset already loaded, for example one assigned in the
        /// inspector, is in the target language.
        /// </summary>
        private IEnumerator ChangeLanguageAsync(GameSetting.Message.Language targetLanguage)
        {
            if (this.messageData != null && MessageData.MessageLanguage == targetLanguage)
                yield break;

            // Blocks all four input types through the counters, to be released at the end of this
            // method.
            if (GameInputManager.IsValid)
                GameInputManager.I.SetInputEnable(false);

            // MessageDataを取得する
            yield return GameResourceManager.I.LoadScriptableObjectDataAsync<MessageData>(GameSetting.Message.MessageDataPath(targetLanguage),
                (newMessageData) =>
                {
                    // When no asset exists at the path, LoadAsync passes null through the as-cast,
                    // so messageData becomes null and lookups return empty strings.
                    messageData = newMessageData;
                });

            // コールバック
            OnLanguageChanged?.Invoke(messageData);

            // Lowers the counters by one each, so this undoes only this method's own block and
            // leaves other callers' blocks in place.
            if (GameInputManager.IsValid)
                GameInputManager.I.SetInputEnable(true);
        }
    }
}
