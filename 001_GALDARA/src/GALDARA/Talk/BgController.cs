/*
 * Shows the talk scene's background image in response to BG_CG commands, listening to the command
 * center from Awake until OnDestroy. The command's first argument is taken as a sprite path and
 * loaded into the image through the resource manager. An empty or missing path disables the image
 * instead. ResetController clears the sprite and hides the image.
 */
using System;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.UI;
namespace GALDARA.Talk
{
    public class BgController : MonoBehaviour
    {
        #region ====序列化資料====
        [SerializeField]
        private Image bgImage;
        #endregion
        #region ====設定====
        private void Awake()
        {
            TalkSystemCommandCenter.I.AddCommandListener(TalkCommandType.BG_CG, ChangeBgImage);
        }
        private void OnDestroy()
        {
            TalkSystemCommandCenter.I.RemoveCommandListener(TalkCommandType.BG_CG, ChangeBgImage);
        }
        #endregion
        #region ====對話框控制====
        public void SetUp()
        {
        }
        #endregion
        #region ====外部接口====
        public void ResetController()
        {
            bgImage.sprite = null;
            bgImage.enabled = false;
        }
        #endregion
        #region ====內部處理====
        /// <summary>
        /// Does nothing when the resource manager is not valid, or when there is no argument. args[0]
        /// is the sprite path.
        /// </summary>
        void ChangeBgImage(TalkSystemCommandData command)
        {
            if(GameResourceManager.IsValid==false)
            {
                return;
            }
            if (command == null || command.args.Length < 1)
            {
                return;
            }
            // A non-string argument becomes null through 'as', which the string overload treats
            // like an empty path and hides the image.
            ChangeBgImage(command.args[0] as string);
        }
        public void ChangeBgImage(string bgPath)
        {
            if (String.IsNullOrEmpty(bgPath))
            {
                bgImage.SetEnableCheck(false);
                return;
            }
            // When the resource manager is not valid, the image is left as it was.
            if(GameResourceManager.IsValid)
                GameResourceManager.I.LoadSpriteToImage(bgImage, bgPath);
        }
        #endregion
    }
}
