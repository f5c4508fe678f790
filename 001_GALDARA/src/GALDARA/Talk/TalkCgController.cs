/*
 * Shows and hides a CG image for CG_SHOW and CG_HIDE talk commands, listening from Awake until
 * OnDestroy. The image starts disabled. ShowCG loads args[0] as a sprite and enables the image
 * only in the load callback, and an empty path hides it the same way CG_HIDE does.
 */
using DG.Tweening;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.UI;
namespace GALDARA.Talk
{
    public class TalkCgController : MonoBehaviour
    {
        #region ====序列化資料====
        [SerializeField]
        private Image cgImage;
        #endregion
        #region ====設定====
        private void Awake()
        {
            TalkSystemCommandCenter.I.AddCommandListener(TalkCommandType.CG_SHOW, ShowCG);
            TalkSystemCommandCenter.I.AddCommandListener(TalkCommandType.CG_HIDE, HideCG);
            cgImage.SetEnableCheck(false);
        }
        private void OnDestroy()
        {
            TalkSystemCommandCenter.I.RemoveCommandListener(TalkCommandType.CG_SHOW, ShowCG);
            TalkSystemCommandCenter.I.RemoveCommandListener(TalkCommandType.CG_HIDE, HideCG);
        }
        #endregion
        #region ====CG控制====
        /// <summary>
        /// Ignores its argument, which lets ShowCG call it with null.
        /// </summary>
        public void HideCG(TalkSystemCommandData command)
        {
            cgImage.sprite = null;
            cgImage.SetEnableCheck(false);
        }

        void ShowCG(TalkSystemCommandData command)
        {
            if (command == null || command.args.Length < 1)
            {
                return;
            }
            // A non-string first argument becomes null here and hides the CG.
            string path = command.args[0] as string;
            if (string.IsNullOrEmpty(path))
            {
                HideCG(null);
                return;
            }
            GameResourceManager.I.LoadSpriteToImage(cgImage, path, GameResourceManager.SpriteSizeApply.None, () =>
            {
                cgImage.SetEnableCheck(true);
            });
        }
        #endregion
        #region ====外部接口====
        #endregion
        #region ====內部處理====
        #endregion
    }
}
