/*
 * Shows a text cut-in for CUT_IN commands, hides it on tap and then asks for the next talk
 * command. args[0] is the text, with literal backslash-n sequences turned into line breaks. The
 * optional args[1] and args[2] set the fade-in and fade-out seconds, and each falls back to 0.5
 * when absent. Show fades the canvas group from 0 to 1 with DOTween, and OnClick acts only once it
 * is fully opaque, so a tap during the fade-in is ignored. Hide fades out, disables the canvas and
 * then dispatches NextCommand.
 */
using System.Globalization;
using DG.Tweening;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.UI;
namespace GALDARA.Talk
{
    public class TalkCutInController : MonoBehaviour
    {
        const float CutInDefaultTimeSpace = 0.5f;
        #region ====序列化資料====
        [SerializeField]
        private Canvas canvas;
        [SerializeField]
        private CanvasGroup canvasGroup;
        [SerializeField]
        private Text cutInText;
        #endregion
        #region ====變數====
        /// <summary>
        /// Set again by every CUT_IN, so a missing time argument returns to the default instead of
        /// keeping the previous command's value.
        /// </summary>
        float cutInShowTimeSpace = CutInDefaultTimeSpace;
        float cutInHideTimeSpace = CutInDefaultTimeSpace;
        #endregion
        #region ====設定====
        private void Awake()
        {
            canvas.enabled = false;
            canvasGroup.alpha = 0f;
            TalkSystemCommandCenter.I.AddCommandListener(TalkCommandType.CUT_IN, ShowCutIn);
        }
        private void OnDestroy()
        {
            TalkSystemCommandCenter.I.RemoveCommandListener(TalkCommandType.CUT_IN, ShowCutIn);
        }
        #endregion
        #region ====CutIn控制====
        void ShowCutIn(TalkSystemCommandData command)
        {
            if (command == null || command.args == null || command.args.Length < 1)
            {
                return;
            }
            cutInText.text = (command.args[0] as string).Replace("\\n", "\n");
            if (command.args.Length > 1)
            {
                // args[1] is the fade-in time in seconds, written with a decimal point whatever the
                // device's language. Text that does not parse gives 0, which shows at once.
                float.TryParse(command.args[1] as string, NumberStyles.Float, CultureInfo.InvariantCulture, out cutInShowTimeSpace);
            }
            else
            {
                cutInShowTimeSpace = CutInDefaultTimeSpace;
            }
            if (command.args.Length > 2)
            {
                // The fade-out time in args[2] is read by the same rules as args[1].
                float.TryParse(command.args[2] as string, NumberStyles.Float, CultureInfo.InvariantCulture, out cutInHideTimeSpace);
            }
            else
            {
                cutInHideTimeSpace = CutInDefaultTimeSpace;
            }
            Show();
        }
        public void OnClick()
        {
            // Once fade-out has moved the alpha below 1, further taps are ignored, so NextCommand
            // is dispatched once per cut-in.
            if (canvas.enabled && canvasGroup.alpha >= 1f)
            {
                Hide(() => { TalkSystemCommandCenter.I.Dispatch(TalkCommandType.NextCommand); });
            }
        }
        #endregion
        #region ====外部接口====

        void Show()
        {
            canvasGroup.alpha = 0f;
            canvas.enabled = true;
            // Negative times are treated like zero.
            if (cutInShowTimeSpace <= 0f)
            {
                canvasGroup.alpha = 1f;
                return;
            }
            canvasGroup.DOFade(1f, cutInShowTimeSpace);
        }

        void Hide(System.Action onComplete)
        {
            // With no fade, the callback runs at once, inside the same OnClick call.
            if (cutInHideTimeSpace <= 0f)
            {
                canvasGroup.alpha = 0f;
                canvas.enabled = false;
                onComplete.InvokeIfNotNull();
                return;
            }
            canvasGroup.DOFade(0f, cutInHideTimeSpace).OnComplete(() =>
            {
                canvas.enabled = false;
                onComplete.InvokeIfNotNull();
            });
        }
        #endregion
        #region ====內部處理====
        #endregion
    }
}
