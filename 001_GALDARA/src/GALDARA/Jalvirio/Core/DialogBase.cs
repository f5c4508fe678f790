/*
 * Base for dialogs built on UiBase. On awake a dialog stretches itself over its parent, sets its
 * canvas group alpha to 0 and calls OnInit. Open, Close and Switch check the dialog's state,
 * report the focus change to GameUiManager when one is valid, and run UiBase's own open or close.
 * The single-argument Open and Close are sealed and route to the overloads with Overlay and Back.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace GALDARA.Jalvirio.Core
{
    public abstract class DialogBase : UiBase
    {
        /// <summary>
        /// ダイアログを閉じる時の挙動
        /// </summary>
        public enum UiCloseBehavior
        {
            Back,
            BackTo,
            CloseAll,
            CloseOnly,
        }

        /// <summary>
        /// 開く時の挙動
        /// </summary>
        public enum UiOpenBehavior
        {
            Overlay,
            CloseOther,
            HideOther,
        }

        bool isMuteStateSE = false;

        /// <summary>
        /// A new movement object is built on every read of this property.
        /// </summary>
        protected override UiMovementBase uiMovement { get { return new CommonUIMovement(0.25f, true, true); } }
        protected override bool isAutoDestroyOnClosed { get { return true; } }
        protected override bool IsMuteStateSE { get { return isMuteStateSE; } set { isMuteStateSE = value; } }

        /// <summary>
        /// The anchors and offsets set here make the dialog fill its parent rect exactly. OnInit
        /// runs last, after that layout is in place.
        /// </summary>
        protected override void OnAwake()
        {
            base.OnAwake();
            if (CachedCanvas)
            {
                CachedCanvasGroup.alpha = 0;
            }

            CachedRectTrans.anchorMin = Vector2.zero;
            CachedRectTrans.anchorMax = Vector2.one;
            CachedRectTrans.offsetMin = Vector2.zero;
            CachedRectTrans.offsetMax = Vector2.zero;
            gameObject.transform.SetLocalScale(1f);
            OnInit();
        }

        /// <summary>
        /// 初期化時に呼ばれる
        /// </summary>
        protected virtual void OnInit()
        {

        }

        /// <summary>
        /// Sealed, so every open goes through the overload that takes an open behavior.
        /// </summary>
        public override sealed bool Open(Action onComplete = null)
        {
            return Open(UiOpenBehavior.Overlay, onComplete);
        }

        /// <summary>
        /// Returns false and changes nothing unless the dialog is fully closed. With a valid
        /// manager, true only means the open was handed to the manager, which receives BaseOpen and
        /// onComplete as a callback.
        /// </summary>
        public virtual bool Open(UiOpenBehavior openBehavior = UiOpenBehavior.Overlay, Action onComplete = null)
        {
            if (CachedCanvas == null || CurrentState != UiState.Closed)
                return false;

            if (GameUiManager.IsValid) { GameUiManager.I.SetFocusedDialog(openBehavior, this, () => { BaseOpen(onComplete); }); }
            else { return BaseOpen(onComplete); }

            return true;
        }

        /// <summary>
        /// Calls UiBase.Open directly rather than the sealed override here, which would route back
        /// through the manager.
        /// </summary>
        bool BaseOpen(Action onComplete = null)
        {
            return base.Open(onComplete);
        }

        /// <summary>
        /// DialogがOpenされている時限定
        /// 次のDialogにSwitchする
        /// </summary>
        /// <param name="switchToDialog"></param>
        /// <param name="onComplete"></param>
        public virtual bool Switch(DialogBase switchToDialog, Action onComplete = null)
        {
            // The target must be closed and this dialog hidden or opened; otherwise nothing
            // changes and the result is false.
            if (switchToDialog == null || switchToDialog.CurrentState != UiState.Closed)
            {
                return false;
            }

            if (CachedCanvas == null || (CurrentState != UiState.Hidden && CurrentState != UiState.Opened))
                return false;

            // The manager only updates focus bookkeeping here, and both the open and the close are
            // done directly below; onComplete goes to the close alone, so it runs once.
            if (GameUiManager.IsValid) { GameUiManager.I.SwitchFocuseDialog(this, switchToDialog, null); }
            switchToDialog.BaseOpen();  // マネージャを経由せずに起動する
            return base.Close(onComplete); // マネージャを経由せずに閉じる
        }

        public override sealed bool Close(Action onComplete = null)
        {
            return Close(UiCloseBehavior.Back, onComplete);
        }

        /// <summary>
        /// Only an opened dialog can close; a hidden one returns false here, unlike in Switch.
        /// backToDialogType is passed to the manager along with the close behavior.
        /// </summary>
        public virtual bool Close(UiCloseBehavior uiCloseBehavior, Action onComplete = null, Type backToDialogType = null)
        {
            if (CachedCanvas == null || CurrentState != UiState.Opened)
                return false;

            // onComplete goes to the close alone, so it runs once, when the close ends.
            if (GameUiManager.IsValid) { GameUiManager.I.ReleaseFocuseDialog(uiCloseBehavior, this, null, backToDialogType); }   // Dialogなら自分の登録情報を解除して終了する
            return base.Close(onComplete);
        }
    }
}
