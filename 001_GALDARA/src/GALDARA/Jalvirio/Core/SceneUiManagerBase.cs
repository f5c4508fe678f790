/*
 * Keeps one live UI layout instance chosen from an enum-indexed prefab array and drives the UI's
 * shown and hidden states while blocking input. SetUp tears down any earlier layout, creates the
 * notification center, lets the subclass choose the first index, instantiates that layout, runs
 * OnSetUp, sets the layout up and leaves it hidden. ChangeUiLayout allows one ChangeUiLayoutAsync
 * at a time. That coroutine removes the old layout through DropLayout, loads and sets up the next
 * one, runs an optional caller coroutine, shows the UI and plays the layout's opening. ShowAllUI
 * and HideAllUI disable input for the base class transition and enable it again in its callback.
 */
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;

namespace GALDARA.Jalvirio.Core
{
    /// <summary>
    /// Builds on UiBase, whose CurrentState, Show, Open and Hide drive the visibility transitions
    /// used below.
    /// </summary>
    public abstract class SceneUiManagerBase : UiBase
    {
        /// <summary>
        /// Parent handed to LoadUiLayout for every new layout instance.
        /// </summary>
        [SerializeField]
        private RectTransform uiRoot = default;
        public RectTransform UiRoot
        {
            // Falls back to this object's own RectTransform when no root is assigned (or it was destroyed).
            get { return this.uiRoot != null ? this.uiRoot : (this.uiRoot = this.GetComponent<RectTransform>()); }
        }

        /// <summary>
        /// Null whenever no layout is loaded.
        /// </summary>
        public RectTransform DialogRoot
        {
            get { return this.CurrentUiLayout != null ? this.CurrentUiLayout.DialogRoot : null; }
        }

		[SerializeField]
		private Canvas uiCanvas = default;
		public Canvas UiCanvas
		{
			// Falls back to a Canvas on the UiRoot object and caches it.
			get { return this.uiCanvas != null ? this.uiCanvas : (this.uiCanvas = this.UiRoot.GetComponent<Canvas>()); }
		}
		/// <summary>
		/// フェードレイアー。
		/// </summary>
		[SerializeField]
        private GameFaderBase uiFader = default;
        /// <summary>
        /// No fallback: null unless assigned in the inspector.
        /// </summary>
        public GameFaderBase UiFader
        {
            get { return this.uiFader; }
        }
        /// <summary>
        /// UIが描画されているカメラ。
        /// </summary>
        public Camera UiCamera
        {
            get { return this.UiCanvas ? this.UiCanvas.worldCamera : null; }
        }

        /// <summary>
        /// Slots are indexed by the layout enum; an empty slot produces no layout.
        /// </summary>
        [SerializeField, EfficiencyAttributes.EnumArray("UiLayoutEnumType"), EfficiencyAttributes.AssetPreview(80f)]
		protected UiLayoutBase[] uiLayoutPrefabs = default;

		public abstract Type UiLayoutEnumType { get; }
        /// <summary>
        /// 現在切り替わっているレイアウト。
        /// </summary>
		private UiLayoutBase currentUiLayout;
		/// <summary>
		/// The setter is private, so only this class replaces the layout.
		/// </summary>
		public UiLayoutBase CurrentUiLayout
		{
            get { return this.currentUiLayout; }
            private set { this.currentUiLayout = value; }
		}

        /// <summary>
        /// Non-null while a layout change is running; ChangeUiLayout ignores new requests then, and
        /// ChangeUiLayoutAsync clears it on each of its exit paths.
        /// </summary>
        private Coroutine changeUiLayoutCoroutine;

        protected SetupParam param;

        /// <summary>
        /// 準備。
        /// </summary>
        protected abstract void Prepare();
        /// <summary>
        /// レイアウトデータの準備。
        /// </summary>
        protected abstract void PrepareLayoutData(ref int layoutEnumIndex);
        /// <summary>
        /// ＵＩの初期化。
        /// </summary>
        protected abstract IEnumerator OnSetUp();

        /// <summary>
        /// ＵＩ全体の初期化。
        /// </summary>
        protected virtual void InitUI()
        {
            // Destroys any layout left by an earlier SetUp and calls OnUnsetAssets.
            this.UnsetAssets();
            if(this.CurrentUiLayout != null)
            {
                this.CurrentUiLayout.Release();
                DestroyImmediate(this.CurrentUiLayout.gameObject);
                this.CurrentUiLayout = null;
            }
            GC.Collect();
        }

		/// <summary>
		/// セットアップ。
		/// </summary>
		/// <param name="param">セットアップパラメーター。</param>
        public IEnumerator SetUp(SetupParam param)
        {
            this.param = param;

            // Calling InitUI first makes a second SetUp replace the layout rather than stack a new
            // one on top.
            this.InitUI();

			// 最初に表示するレイアウトの決定.
            var firstLayoutEnumIndex = -1;
            // Created before any layout is set up, because UiLayoutBase.SetUp takes
            // UiEventNotificationCenter.I.
            UiEventNotificationCenter.Create();
            this.Prepare();
            // The index stays -1 unless the subclass writes one, and LoadUiLayout has no range
            // check, so subclasses must set a valid index.
            this.PrepareLayoutData(ref firstLayoutEnumIndex);

            // If the prefab slot is empty, LoadUiLayout hands back null and the check below logs
            // it.
            yield return this.LoadUiLayoutAsync(firstLayoutEnumIndex, loadedLayout =>
            {
                this.CurrentUiLayout = loadedLayout;
            });

			// 独自の初期化処理.
            yield return this.OnSetUp();

            if (this.CurrentUiLayout == null)
            {
                Debug.LogError("[EventTop - UiManagerBase] CurrentUiLayout is null.");
                yield break;
            }

            yield return this.SetUpCurrentUiLayout();

            // The layout ends hidden; ShowAllUI shows it later.
            this.CurrentUiLayout.Hide();
        }

        protected IEnumerator SetUpCurrentUiLayout()
        {
            if (this.CurrentUiLayout == null)
            {
                Debug.LogError("[EventTop - UiManager] CurrentUiLayout is null.");
                yield break;
            }

            yield return this.CurrentUiLayout.SetUp(param);
            // The layout's SetUp is awaited first, then IsLoadAssetsOver is polled until its sound
            // effects have loaded.
            yield return new WaitUntil(() =>
            {
                return this.CurrentUiLayout.IsLoadAssetsOver;
            });
        }

        public void Close()
        {
            this.OnClose();
        }

        /// <summary>
        /// The UiBase close hook does nothing here.
        /// </summary>
        protected override void OnClose()
        {
        }
        private void UnsetAssets()
        {
            if (this.CurrentUiLayout != null)
            {
                this.CurrentUiLayout.Release();
                DestroyImmediate(this.CurrentUiLayout.gameObject);
            }
            this.CurrentUiLayout = null;

            this.OnUnsetAssets();

            GC.Collect();
        }
        protected virtual void OnUnsetAssets() { }
        /// <summary>
        /// 解放。
        /// </summary>
        public void Release()
        {
            this.Close();
            // Close runs before the layout is destroyed, so OnClose overrides can still reach it.
            this.UnsetAssets();
        }

        /// <summary>
        /// ディレクション開始演出の再生。
        /// </summary>
        public virtual IEnumerator PlayOpenDirection()
        {
            if (this.CurrentUiLayout == null)
                yield break;

            yield return this.CurrentUiLayout.PlayOpenDirection();
        }
        /// <summary>
        /// ディレクション終了演出の再生。
        /// </summary>
        public virtual IEnumerator PlayExitDirection()
        {
            if (this.CurrentUiLayout == null)
                yield break;

            yield return this.CurrentUiLayout.PlayExitDirection();
        }
        /// <summary>
        /// 現在切り替わっているレイアウトを再ロードする。
        /// </summary>
        /// <param name="onComplete"></param>
        public void ReLoadUiLayout(Action onComplete = null)
        {
            // Reuses the stored param and the current index, fading the UI and playing the exit;
            // needs a current layout and is ignored while another change runs.
            ChangeUiLayout(param, this.CurrentUiLayout.GetUiLayoutEnumIndex(), true, false, onComplete);
        }
        protected override void UpdateTextLanguage(MessageData newMessageData) { }

        /// <summary>
        /// ＵＩ（ボタン類）が押せるように全表示。
        /// </summary>
        /// <param name="isFadeIn">全体に対してフェードインしきるかどうか</param>
        /// <param name="onComplete">完了通知のコールバック</param>
        public void ShowAllUI(bool isFadeIn = false, Action onComplete = null)
        {
            // When already Opened, only onComplete runs and the layout is not shown again.
            if (base.CurrentState == UiState.Opened)
            {
                onComplete.InvokeIfNotNull();
                return;
            }

            // Unity object truthiness: false both for null and for a destroyed layout.
            if (this.CurrentUiLayout)
            {
                this.CurrentUiLayout.Show();
            }

            // Input is blocked during the transition and turned on again in the Show or Open
            // callback.
            this.SetInputEnabled(false);
            // Any state other than Hidden or Closed falls through with no Show or Open call and no
            // onComplete.
            if (base.CurrentState == UiState.Hidden)
            {
                this.Show(() =>
                {
                    this.SetInputEnabled(true);
                    onComplete.InvokeIfNotNull();
                });
            }
            else if (base.CurrentState == UiState.Closed)
            {
                this.Open(() =>
                {
                    this.SetInputEnabled(true);
                    onComplete.InvokeIfNotNull();
                });
            }
        }
		/// <summary>
		/// ＵＩを非表示にする。
		/// </summary>
		/// <param name="isFadeOut"></param>
		/// <param name="onComplete"></param>
		public void HideAllUI(bool isFadeOut = false, Action onComplete = null)
        {
            // Nothing to hide, so the callback runs at once and input is left untouched.
            if (base.CurrentState == UiState.Closed ||
                base.CurrentState == UiState.Hidden)
            {
                onComplete.InvokeIfNotNull();
                return;
            }

            this.SetInputEnabled(false);

			// The layout's roots are deactivated only after the base hide transition has
			// completed.
			base.Hide(() =>
			{
				this.SetInputEnabled(true);

				if (this.CurrentUiLayout)
				{
					this.CurrentUiLayout.Hide();
				}

				onComplete.InvokeIfNotNull();
			});
		}

        /// <summary>
        /// ＵＩが操作可能かどうか。
        /// </summary>
        public virtual bool IsInputEnabled()
        {
            // True while no UI input block is active.
            return !GameInputManager.IsValid || !GameInputManager.I.IsBlocking(InputBlockType.Ui);
        }

        /// <summary>
        /// ＵＩの操作可能状態の切り替え
        /// </summary>
        /// <param name="enabled">通知</param>
        public virtual void SetInputEnabled(bool enabled)
        {
            // Without a valid input manager this does nothing, and IsInputEnabled then reports
            // true.
            if(GameInputManager.IsValid)
            {
                GameInputManager.I.SetUiInputEnable(enabled);
            }
        }

        /// <summary>
        /// Returns -1 when no layout is loaded.
        /// </summary>
        public virtual int GetLayoutState()
        {
            if (this.CurrentUiLayout != null)
            {
                return this.CurrentUiLayout.GetUiLayoutEnumIndex();
            }

            return -1;
        }

        /// <summary>
        /// Has no range check; callers must pass an index inside uiLayoutPrefabs.
        /// </summary>
        protected void LoadUiLayout(int uiLayoutEnumIndex, Action<UiLayoutBase> onLoaded = null)
        {
            // An empty slot hands back null.
            if (this.uiLayoutPrefabs[uiLayoutEnumIndex])
            {
                var loadedLayout = this.uiLayoutPrefabs[uiLayoutEnumIndex].gameObject.InstantiateGetComponent<UiLayoutBase>(this.UiRoot, true);
                // The new layout's canvas gets this manager's CachedCanvas camera.
                loadedLayout.CacheCanvas.worldCamera = this.CachedCanvas.worldCamera;

                onLoaded.InvokeIfNotNull(loadedLayout);
            }
            else
            {
                onLoaded.InvokeIfNotNull(null);
            }
        }

        protected IEnumerator LoadUiLayoutAsync(int uiLayoutEnumIndex, Action<UiLayoutBase> onLoaded = null)
        {
            var isUiStyleLoaded = false;

            this.LoadUiLayout(uiLayoutEnumIndex, (newUiStyle) =>
            {
                onLoaded.InvokeIfNotNull(newUiStyle);
                isUiStyleLoaded = true;
            });

            // Loading is synchronous, so the callback has already fired when this wait starts.
            yield return new WaitUntil(() =>
            {
                return isUiStyleLoaded;
            });
        }

        /// <summary>
        /// レイアウトの切り替え。
        /// </summary>
        /// <param name="param">セットアップパラメーター。</param>
        /// <param name="layoutEnumIndex">切り替えるレイアウトのインデックス</param>
        /// <param name="uiFade">処理の中でUiのフェードを行うか。</param>
        /// <param name="onComplete">結果通知のコールバック</param>
        public virtual void ChangeUiLayout(SetupParam param, int layoutEnumIndex, bool uiFade = true, bool skipExitDirection = false, Action onComplete = null, IEnumerator onLayoutSwitch = null)
        {
            // Dropped without calling onComplete.
            if (this.changeUiLayoutCoroutine != null)
            {
                return;
            }

            this.changeUiLayoutCoroutine = this.StartCoroutine(this.ChangeUiLayoutAsync(param, layoutEnumIndex, uiFade, skipExitDirection, onComplete, onLayoutSwitch));
        }

        /// <summary>
        /// レイアウトの切り替え。
        /// </summary>
        /// <param name="param">セットアップパラメーター。</param>
        /// <param name="layoutEnumIndex">切り替えるレイアウトのインデックス</param>
        /// <param name="uiFade">処理の中でUiのフェードを行うか。</param>
        /// <param name="onComplete">結果通知のコールバック</param>
        public virtual IEnumerator ChangeUiLayoutAsync(SetupParam param, int layoutEnumIndex, bool uiFade = true, bool skipExitDirection = false, Action onComplete = null, IEnumerator onLayoutSwitch = null)
        {
            // An invalid index or an empty slot still invokes onComplete, as the direction change
            // does; the frame waited first lets ChangeUiLayout store the coroutine it clears.
            if (layoutEnumIndex < 0 || layoutEnumIndex >= this.uiLayoutPrefabs.Length)
            {
                yield return null;
                this.changeUiLayoutCoroutine = null;
                onComplete.InvokeIfNotNull();
                yield break;
            }

            // 指定されたアニメーターが空だったら早期リターン.
            if (this.uiLayoutPrefabs[layoutEnumIndex] == null)
            {
                yield return null;
                this.changeUiLayoutCoroutine = null;
                onComplete.InvokeIfNotNull();
                yield break;
            }

            // After this the old layout is gone, and CurrentUiLayout stays null until the new one
            // is assigned below.
            yield return this.DropLayout(uiFade, skipExitDirection);

            UiLayoutBase nextUiLayout = null;

            var waitUiHideOver = new WaitUntil(() =>
            {
                return CurrentState == UiState.Hidden;
            });

            var isUiLayoutLoadOver = false;
            var waitLoadOver = new WaitUntil(() =>
            {
                return isUiLayoutLoadOver;
            });

			// 次に表示するレイアウトを用意する.
			this.LoadUiLayout(layoutEnumIndex, loadedUiLayout =>
			{
                nextUiLayout = loadedUiLayout;
                // Hidden at once so it stays invisible until ShowAllUI; LoadUiLayout invokes this
                // callback synchronously, so waitLoadOver ends on its first check.
                nextUiLayout.Hide();
				isUiLayoutLoadOver = true;
			});

			yield return waitLoadOver;

            // Assigned only after loading, so PlayOpenDirection later targets the new layout.
            this.CurrentUiLayout = nextUiLayout;

            if (this.CurrentUiLayout != null)
            {
                yield return this.CurrentUiLayout.SetUp(param);
            }

            if(onLayoutSwitch != null)
            {
                // onLayoutSwitch is stepped by hand and each value it yields is yielded again from
                // here; it runs after the new layout's SetUp while the UI is still hidden.
                while (onLayoutSwitch.MoveNext())
                {
                    yield return onLayoutSwitch.Current;
                }
            }

            var isShowUiOver = false;
            // The state is Hidden after DropLayout, or Closed if the UI had never opened, so this
            // either shows or opens it.
            this.ShowAllUI(uiFade, () =>
            {
                isShowUiOver = true;
            });

            yield return new WaitUntil(() =>
            {
                return isShowUiOver;
            });

            yield return this.PlayOpenDirection();

            // Enabled explicitly, because input stays off from DropLayout when ShowAllUI returns
            // early on an already Opened state.
            this.SetInputEnabled(true);
            onComplete.InvokeIfNotNull();

            // Cleared after onComplete, so a ChangeUiLayout call made inside onComplete is
            // ignored.
            this.changeUiLayoutCoroutine = null;
        }

        /// <summary>
        /// Plays the exit unless skipExitDirection is set, hides the UI, waits for the hide to
        /// finish, destroys the current layout and waits one frame.
        /// </summary>
        protected virtual IEnumerator DropLayout(bool uiFade = true, bool skipExitDirection = false)
        {
            // A UI that is not open yet stays Closed, which HideAllUI leaves as it is.
            var waitUiHideOver = new WaitUntil(() =>
            {
                return CurrentState == UiState.Hidden || CurrentState == UiState.Closed;
            });

            // HideAllUI's callback turns input back on when a hide actually runs; otherwise it
            // stays off until ChangeUiLayoutAsync enables it.
            this.SetInputEnabled(false);

            if (!skipExitDirection)
            {
                // 現在の終了演出の再生.
                yield return this.PlayExitDirection();
            }

            // ＵＩの非表示.
            this.HideAllUI(uiFade);

            yield return waitUiHideOver;

            // 動的に読みこんでいる方を演出込みで破棄.
            if (this.CurrentUiLayout != null)
            {
                // Released while its object still exists, then destroyed within this call.
                this.CurrentUiLayout.Release();

                DestroyImmediate(this.CurrentUiLayout.gameObject);
                this.CurrentUiLayout = null;

                GC.Collect();
			}

            yield return null;
        }
	}
}
