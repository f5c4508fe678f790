/*
 * Acts as the UI hub. It holds the common dialog, the symbol and the fader, passes language
 * changes from GameMessageManager on to UI subscribers, and tracks which dialog has focus. Setup
 * must run first, because it creates the dialog stack and loads the fader's sound effects;
 * OnDestroy undoes both. Focus works as a stack: SetFocusedDialog pushes the current dialog under
 * a new one, and ReleaseFocuseDialog either returns to an earlier one, closes them all, or clears
 * focus. Each of these behaviors also shows, hides or destroys the stacked dialogs.
 */
namespace GALDARA.Jalvirio.Core
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using System;
	using UnityEngine.UI;

	public class GameUiManager : MonoBehaviour
	{
		/// <summary>
		/// 使用可能かどうか
		/// </summary>
		public static bool IsValid
		{
			get
			{
				// The Ui reference goes through UnityEngine.Object's bool conversion, so a
				// destroyed manager counts as invalid.
				if (!GameGlobalManagerBase.IsValid()) return false;
				return GameGlobalManagerBase.I.Ui;
			}
		}

		public static GameUiManager I
		{
			get
			{
				if (!GameGlobalManagerBase.IsValid()) return null;
				return GameGlobalManagerBase.I.Ui;
			}
		}

		[SerializeField] UiCommonDialog commonDilaog;
		[SerializeField] GameCommonSymbol symbol;
		[SerializeField] GameCommonFader fader;

		/// <summary>
		/// When the serialized reference is unset, falls back to the first matching child component
		/// and caches it.
		/// </summary>
		public GameCommonSymbol Symbol => symbol != null ? symbol : (symbol = GetComponentInChildren<GameCommonSymbol>());
		public GameCommonFader Fader => fader != null ? fader : (fader = GetComponentInChildren<GameCommonFader>());

		/// <summary>
		/// Holds the dialogs beneath FocusedDialog, with the most recent on top.
		/// </summary>
		private Stack<DialogBase> dialogStack;

		public DialogBase FocusedDialog { get; private set; }

		private event Action<MessageData> OnUiLanguageChanged;

		/// <summary>
		/// Kept so that OnDestroy unloads the same sound effects that Setup loaded.
		/// </summary>
		private GameSetting.Sound.Audio_ID[] usedSeIds;

		public IEnumerator Setup()
		{
			GameMessageManager.I.AddLanguageChangedCallBack(OnChangeUiLanguage);
			// The stack is only created here, so the focus methods depend on Setup having run.
			dialogStack = new Stack<DialogBase>(8);
			if (GameSoundManager.IsValid)
			{
				usedSeIds = Fader.GetUsedAudio();
				yield return GameSoundManager.I.LoadSeAsync(usedSeIds);
			}
		}

		private void OnChangeUiLanguage(MessageData newMessageData)
		{
			OnUiLanguageChanged?.Invoke(newMessageData);
		}

		private void OnDestroy()
		{
			if (OnUiLanguageChanged != null) OnUiLanguageChanged = null;

			if (FocusedDialog != null)
			{
				Destroy(FocusedDialog.gameObject);
				FocusedDialog = null;
			}

			if (dialogStack != null)
			{
				foreach (var dialog in dialogStack)
				{
					if (dialog != null) Destroy(dialog.gameObject);
				}
				dialogStack.Clear();
				dialogStack = null;
			}

			if (GameMessageManager.IsValid)
			{
				GameMessageManager.I.RemoveLanguageChangedCallBack(OnChangeUiLanguage);
			}

			if (GameSoundManager.IsValid)
			{
				GameSoundManager.I.UnloadSE(usedSeIds);
			}
		}

		public void AddLanguageChangedCallBack(Action<MessageData> callBack, bool addAndInvoke = true)
		{
			if (callBack == null) return;
			// Removing first keeps a callback from being registered twice. With addAndInvoke, the
			// callback also runs at once with the current message data, so the caller gets text
			// without waiting for a change.
			OnUiLanguageChanged -= callBack;
			OnUiLanguageChanged += callBack;
			if (addAndInvoke && GameMessageManager.IsValid)
				callBack(GameMessageManager.I.MessageData);
		}

		public void RemoveLanguageChangedCallBack(Action<MessageData> callBack)
		{
			if (callBack == null) return;
			OnUiLanguageChanged -= callBack;
		}

		public void OpenCommonDialog(string titleString, string contentString,
			UiCommonDialog.ButtonType buttonType = UiCommonDialog.ButtonType.None,
			UiBase.UiMovementBase uiMovement = null, Action<bool> onClickYesOrNo = null, Action onClickOk = null, Action onComplete = null)
		{
			// The null-conditional skips the call when no common dialog is assigned.
			commonDilaog?.OpenDialog(titleString, contentString, buttonType, uiMovement, onClickYesOrNo, onClickOk, onComplete);
		}

		public void OpenCommonDialog(MessageType titleMessage, MessageType contentMessage,
			UiCommonDialog.ButtonType buttonType = UiCommonDialog.ButtonType.None,
			UiBase.UiMovementBase uiMovement = null, Action<bool> onClickYesOrNo = null, Action onClickOk = null, Action onComplete = null)
		{
			commonDilaog?.OpenDialog(titleMessage, contentMessage, buttonType, uiMovement, onClickYesOrNo, onClickOk, onComplete);
		}

		#region Dialog Focus System
		/// <summary>新しい画面にフォーカスする</summary>
		/// <param name="uiOpenBehavior">前のフォーカスされている画面をどう処理するか</param>
		/// <param name="newDialog">新しくフォーカスされる画面</param>
		/// <param name="onComplete">新しい画面にフォーカスが成功したタイミング</param>
		public void SetFocusedDialog(DialogBase.UiOpenBehavior uiOpenBehavior, DialogBase newDialog, Action onComplete)
		{
			// Unity's bool conversion treats a destroyed dialog as absent. In that case the new
			// dialog takes focus without stacking, and uiOpenBehavior is ignored.
			if (!FocusedDialog)
			{
				FocusedDialog = newDialog;
				onComplete.InvokeIfNotNull();
				return;
			}

			var prevDialog = FocusedDialog;
			dialogStack.Push(prevDialog);

			FocusedDialog = newDialog;

			switch (uiOpenBehavior)
			{
				case DialogBase.UiOpenBehavior.Overlay:
				{
					// Places the new dialog one sorting order above the previous one, for example
					// 10 becomes 11, so the previous dialog stays visible underneath.
					newDialog.CachedCanvas.sortingOrder = prevDialog.CachedCanvas.sortingOrder + 1;
					break;
				}
				case DialogBase.UiOpenBehavior.CloseOther:
				{
					// Empties the whole stack, including the dialog just pushed, so only the new
					// dialog remains.
					while (dialogStack.Count != 0)
					{
						prevDialog = dialogStack.Pop();
						// A copy per iteration gives each close callback its own dialog.
						// prevDialog lives outside the loop, so capturing it would destroy
						// whichever dialog it held last.
						var targetDialog = prevDialog;
						if (targetDialog.Close(() => Destroy(targetDialog.gameObject)) == false)
						{
							if (targetDialog.gameObject) Destroy(targetDialog.gameObject);
						}
					}
					break;
				}
				case DialogBase.UiOpenBehavior.HideOther:
				{
					// Hidden dialogs stay on the stack, and Back or BackTo shows them again.
					foreach (var dialog in dialogStack)
					{
						dialog.Hide();
					}
					break;
				}
				default: break;
			}

			onComplete.InvokeIfNotNull();
		}

		/// <summary>
		/// フォーカスされている画面を更新する
		/// </summary>
		public void SwitchFocuseDialog(DialogBase releaseDialog, DialogBase switchToDialog, Action onComplete)
		{
			// Only the dialog that holds focus can hand it over.
			if (FocusedDialog != releaseDialog || FocusedDialog == null) return;

			// Focus is replaced without touching the stack, so the released dialog is neither
			// pushed nor closed.
			FocusedDialog = switchToDialog;
			onComplete.InvokeIfNotNull();
		}

		/// <summary>フォーカスされている画面を解除する</summary>
		/// <param name="uiCloseBehavior">次にどの画面にフォーカスするか</param>
		/// <param name="releaseDialog">解除される画面</param>
		/// <param name="onComplete">フォーカスの解除が成功したタイミング</param>
		public void ReleaseFocuseDialog(DialogBase.UiCloseBehavior uiCloseBehavior, DialogBase releaseDialog, Action onComplete, Type backToDialogType)
		{
			// Calls from a dialog that does not hold focus are ignored, as in SwitchFocuseDialog.
			if (FocusedDialog != releaseDialog || FocusedDialog == null) return;

			// With an empty stack, focus is just cleared.
			if (dialogStack.Count == 0)
			{
				FocusedDialog = null;
				onComplete.InvokeIfNotNull();
				return;
			}

			DialogBase frontDialog;

			switch (uiCloseBehavior)
			{
				case DialogBase.UiCloseBehavior.Back:
				{
					// Pops only the top dialog and shows it again.
					frontDialog = dialogStack.Pop();
					frontDialog.Show();
					FocusedDialog = frontDialog;
					break;
				}
				case DialogBase.UiCloseBehavior.BackTo:
				{
					// Dialogs popped above the first one of backToDialogType are closed and
					// destroyed as in CloseAll. If none matches, the stack ends empty and nothing
					// is focused.
					var isFoundDialog = false;
					while (dialogStack.Count != 0)
					{
						frontDialog = dialogStack.Pop();
						// The check matches the exact runtime type, so a subclass of
						// backToDialogType does not stop the search.
						if (frontDialog.GetType() == backToDialogType)
						{
							frontDialog.Show();
							FocusedDialog = frontDialog;
							isFoundDialog = true;
							break;
						}
						var skippedDialog = frontDialog;
						if (skippedDialog.Close(() => Destroy(skippedDialog.gameObject)) == false)
						{
							Destroy(skippedDialog.gameObject);
						}
					}

					if (isFoundDialog == false)
					{
						FocusedDialog = null;
					}

					break;
				}
				case DialogBase.UiCloseBehavior.CloseAll:
				{
					// Each stacked dialog is destroyed from its close callback, or at once when
					// Close returns false; the released dialog closes itself, so nothing is
					// focused.
					FocusedDialog = null;
					while (dialogStack.Count != 0)
					{
						frontDialog = dialogStack.Pop();
						var targetDialog = frontDialog;
						if (frontDialog.Close(() =>
						{
							Destroy(targetDialog.gameObject);
						}) == false)
						{
							Destroy(frontDialog.gameObject);
						}
					}
					break;
				}
				default: break;
			}

			onComplete.InvokeIfNotNull();
		}

		#endregion Dialog Focus System
	}
}
