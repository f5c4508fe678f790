using TMPro;
using UnityEngine;

namespace GALDARA.Jalvirio.Core
{
    /// <summary>
    /// The texts of one language keyed by MessageType, with the fonts that language is shown in;
    /// GameMessageManager loads it from "Message/{Language}".
    /// </summary>
    [CreateAssetMenu(menuName = "ScriptableObject/Message/MessageData")]
    public class MessageData : ScriptableObject
    {
        [SerializeField]
        private GameSetting.Message.Language messageLanguage = default;
        public GameSetting.Message.Language MessageLanguage => messageLanguage;

        [SerializeField]
        private Font font = default;

        [SerializeField]
        private TMP_FontAsset tmpFontAsset = default;

        [SerializeField]
        private JsonDictionary<MessageType, string> messages = default;

        /// <summary>
        /// Never null: None gives an empty string, and a key with no text gives the key's name so
        /// that the gap shows on screen.
        /// </summary>
        public string GetMessage(MessageType targetMessage)
        {
            if (messages != null && messages.Dictionary.TryGetValue(targetMessage, out var message) && message != null)
                return message;

            return targetMessage == MessageType.None ? string.Empty : targetMessage.ToString();
        }

        public Font GetFont()
        {
            return font;
        }

        public TMP_FontAsset GetTMP_FontAsset()
        {
            return tmpFontAsset;
        }
    }
}
