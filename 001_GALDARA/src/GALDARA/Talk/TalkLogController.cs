using UnityEngine;
using UnityEngine.UI;
namespace GALDARA.Talk
{
    /// <summary>
    /// The talk's history. Each finished line (AddLog) becomes one text under the log root, in the
    /// order the lines were said; ClearLog forgets them. ShowLog opens it over the talk and HideLog
    /// or the close button closes it.
    /// </summary>
    public class TalkLogController : MonoBehaviour
    {
        #region ====序列化資料====
        [SerializeField]
        private Canvas canvas;
        [SerializeField]
        private Transform logRoot;
        [SerializeField]
        private Text logTextPrefab;
        #endregion
        #region ====設定====
        private void Awake()
        {
            canvas.enabled = false;
            TalkSystemCommandCenter.I.AddCommandListener(TalkCommandType.AddLog, AddLog);
            TalkSystemCommandCenter.I.AddCommandListener(TalkCommandType.ClearLog, ClearLog);
            TalkSystemCommandCenter.I.AddCommandListener(TalkCommandType.ShowLog, ShowLog);
            TalkSystemCommandCenter.I.AddCommandListener(TalkCommandType.HideLog, HideLog);
        }
        private void OnDestroy()
        {
            TalkSystemCommandCenter.I.RemoveCommandListener(TalkCommandType.AddLog, AddLog);
            TalkSystemCommandCenter.I.RemoveCommandListener(TalkCommandType.ClearLog, ClearLog);
            TalkSystemCommandCenter.I.RemoveCommandListener(TalkCommandType.ShowLog, ShowLog);
            TalkSystemCommandCenter.I.RemoveCommandListener(TalkCommandType.HideLog, HideLog);
        }
        #endregion
        #region ====Log控制====
        /// <summary>
        /// args[0] is the line as the box showed it (speaker's name, a line break, the text) and
        /// args[1] the text's colour.
        /// </summary>
        void AddLog(TalkSystemCommandData command)
        {
            if (command == null || command.args.Length < 2)
            {
                return;
            }
            var logText = Instantiate(logTextPrefab, logRoot);
            logText.text = command.args[0] as string;
            logText.color = (Color)command.args[1];
        }
        void ClearLog(TalkSystemCommandData command)
        {
            foreach (Transform child in logRoot)
            {
                Destroy(child.gameObject);
            }
        }
        void ShowLog(TalkSystemCommandData command)
        {
            canvas.enabled = true;
        }
        void HideLog(TalkSystemCommandData command)
        {
            canvas.enabled = false;
        }
        #endregion
        #region ====外部按鈕控制====
        public void OnClickClose()
        {
            TalkSystemCommandCenter.I.Dispatch(TalkCommandType.HideLog);
        }
        #endregion
    }
}
