/*
 * Keeps one live direction instance built from an inspector array of prefabs indexed by an enum.
 * SetUp stores the parameters and lets the subclass fill its data through Prepare and
 * PrepareDirectionData. It then instantiates the chosen prefab, runs OnSetUp, and waits for the
 * direction's own SetUp and asset loading. Every ChangeDirection overload ends in one protected
 * coroutine: play the old direction's exit, optionally hide the main scene UI, fade out, destroy
 * the old direction, load and set up the new one, then fade in while its opening plays and show
 * the UI again. Release stops running coroutines, calls OnClose and destroys the current
 * direction.
 */
using System;
using System.Collections;
using UnityEngine;

namespace GALDARA.Jalvirio.Core
{
    /// <summary>
    /// シーン内３Ｄーモデルマネジャー基底クラス。
    /// </summary>
    public abstract class SceneModelManagerBase : MonoBehaviour
    {
        /// <summary>
        /// Parent handed to LoadDirection for every new direction instance.
        /// </summary>
        [SerializeField]
		private Transform modelRoot = default;
        /// <summary>
        /// ３Ｄーモデルルート。
        /// </summary>
        public Transform ModelRoot
        {
            // When no root is assigned in the inspector (or it was destroyed), this object's own
            // Transform is cached and used as the root on first access.
            get { return this.modelRoot != null ? this.modelRoot : (this.modelRoot = this.GetComponent<Transform>()); }
        }

        /// <summary>
        /// Slots are addressed by direction enum index and a slot may be empty;
        /// ChangeDirectionAsync treats an empty or out-of-range slot as a no-op that still fires
        /// onComplete. The string in the attribute matches the DirectionEnumType property below.
        /// </summary>
        [SerializeField, EfficiencyAttributes.EnumArray("DirectionEnumType")]
        protected DirectionBase[] directionPrefabs = default;

        /// <summary>
        /// Subclasses supply the enum whose members lay out directionPrefabs.
        /// </summary>
        public abstract Type DirectionEnumType { get; }

        /// <summary>
        /// Null before SetUp, after Release, and during the gap in a direction change between
        /// destroying the old instance and loading the new one.
        /// </summary>
        public DirectionBase CurrentDirection { get; set; }
        /// <summary>
        /// 現在のディレクションのインデックス。
        /// </summary>
		public int CurrentDirectionEnumIndex
        {
            // Needs a loaded direction, unlike the camera and loaded properties below, which
            // return null or false when there is none.
            get { return this.CurrentDirection.GetDirectionEnumIndex(); }
        }
		/// <summary>
		/// 現在のディレクションのカメラ。
		/// </summary>
        public Camera CurrentDirectionCamera
        {
            get { return this.CurrentDirection != null ? this.CurrentDirection.BgCamera : null; }
        }

        /// <summary>
        /// Cleared just before a changed direction is shown and set once both its opening and the
        /// fade-in have finished; SetUp never touches it.
        /// </summary>
        private bool currentDirectionPlayed;
        /// <summary>
        /// 現在再生しているディレクションが再生完了したかどうか。
        /// </summary>
		public bool CurrentDirectionPlayed
        {
            get { return this.currentDirectionPlayed; }
            protected set { this.currentDirectionPlayed = value; }
        }
        /// <summary>
        /// 現在再生しているディレクションがロード完了したかどうか。
        /// </summary>
		public bool CurrentDirectionLoaded
        {
            get { return this.CurrentDirection != null && this.CurrentDirection.IsLoadAssetsOver; }
        }

        /// <summary>
        /// Stored by SetUp and reused by ReloadDirection; the param argument of ChangeDirection is
        /// used for that change only and does not replace it.
        /// </summary>
        protected SetupParam param;
        /// <summary>
        /// 準備時に利用するデータを用意する。
        /// </summary>
        protected abstract void Prepare();
        /// <summary>
        /// 表示するディレクションのインデックスを返却する。
        /// </summary>
        /// <param name="directionEnumIndex">表示する対象のディレクションインデックス</param>
        protected abstract void PrepareDirectionData(ref int directionEnumIndex, ref int nextDirectionEnumIndex);
        /// <summary>
        /// 独自の初期化処理。
        /// </summary>
        protected abstract IEnumerator OnSetUp();
		/// <summary>
		/// セットアップ。
		/// </summary>
		/// <param name="param">セットアップに必要な参考値</param>
        public IEnumerator SetUp(SetupParam param)
        {
            // Stored first so that Prepare and OnSetUp overrides can read it.
            this.param = param;

            // The index stays -1 unless PrepareDirectionData writes one, and LoadDirection checks
            // neither range nor null, so subclasses must set an index whose slot holds a prefab.
            var directionIndex = -1;
            var nextDirectionIndex = -1;

            // 背景準備に必要なデータを用意するために編集される可能性のある基底メソッド.
            this.Prepare();

            // directionIndex picks the prefab loaded now; nextDirectionIndex is only forwarded to
            // the direction's own SetUp.
            this.PrepareDirectionData(ref directionIndex, ref nextDirectionIndex);
            // 処理上はここが必須なのでここで行う.
            this.CurrentDirection = this.LoadDirection(directionIndex);
            // 必要なパラメーター作成等必要な処理を編集できるように用意したメソッド.
            yield return this.OnSetUp();

            // カレントのディレクションの初期化.
            yield return this.SetUpCurrentDirection(nextDirectionIndex);
        }
		/// <summary>
		/// カレントの演出セットアップ。
		/// </summary>
		protected IEnumerator SetUpCurrentDirection(int nextDirectionEnumIndex)
        {
            if (this.CurrentDirection == null)
            {
                Debug.LogError("[ModelManagerBase - SetUpCurrentDirection] CurrentDirection is null.");
            }

            yield return this.CurrentDirection.SetUp(this.param, nextDirectionEnumIndex);
            // The direction's SetUp is awaited first, then IsLoadAssetsOver is polled each frame,
            // so the caller resumes only after both are done.
            yield return new WaitUntil(() =>
            {
                return this.CurrentDirection.IsLoadAssetsOver;
            });
        }
        /// <summary>
        /// 解放。
        /// </summary>
        public void Release()
        {
            // Stopping coroutines first halts any running direction change, so it cannot resume
            // and touch the direction destroyed below.
            base.StopAllCoroutines();

            // OnClose runs while CurrentDirection still exists, so overrides can still reach it.
            this.OnClose();
            this.UnsetAssets();
        }
        /// <summary>
        /// 閉じる。
        /// </summary>
        protected virtual void OnClose() { }
        /// <summary>
        /// アセットの破棄。
        /// </summary>
        private void UnsetAssets()
        {
            // DestroyImmediate removes the instance within this call rather than at the end of the
            // frame; the field is nulled afterwards in either case.
            if(this.CurrentDirection != null)
            {
                this.CurrentDirection.Release();
                DestroyImmediate(this.CurrentDirection.gameObject);
            }
            this.CurrentDirection = null;

            this.OnUnsetAssets();

            GC.Collect();
        }
        /// <summary>
        /// アセットの破棄。
        /// </summary>
        protected virtual void OnUnsetAssets() { }
        /// <summary>
        /// ３Ｄモデルが表示されているか。
        /// </summary>
        /// <returns><see langword="true"/>表示<see langword="false"/>非表示</returns>
		public virtual bool IsDirectionShow()
        {
            // Needs a current direction; only the Play methods below check for null.
            return this.CurrentDirection.IsShow();
        }
		/// <summary>
		/// ３Ｄモデルを非表示にする。
		/// </summary>
		public virtual void HideDirection()
        {
            this.CurrentDirection.Hide();
        }
		/// <summary>
		/// ３Ｄモデルを表示する。
		/// </summary>
        public virtual void ShowDirection()
        {
            this.CurrentDirection.Show();
        }
        /// <summary>
        /// ディレクション開始演出の再生。
        /// </summary>
        public virtual IEnumerator PlayOpenDirection()
        {
            if (this.CurrentDirection == null)
                yield break;

            // Goes through the virtual ShowDirection, so an override of it also runs here.
            this.ShowDirection();
            yield return CurrentDirection.PlayOpenDirection();
        }
        /// <summary>
        /// ディレクション終了演出の再生。
        /// </summary>
        public virtual IEnumerator PlayExitDirection()
        {
            if (this.CurrentDirection == null)
                yield break;

            yield return CurrentDirection.PlayExitDirection();
        }
        /// <summary>
        /// 再度現在のディレクションをロードする。
        /// </summary>
        public virtual void ReloadDirection()
        {
            // Reuses the param stored by SetUp and the current direction's own index, with a black
            // fade and the UI hidden; needs a loaded direction.
            this.ChangeDirection(this.param, this.CurrentDirection.GetDirectionEnumIndex(), Color.black, true);
        }
        /// <summary>
        /// ディレクションを切り替える。
        /// </summary>
        /// <param name="param">セットアップパラメーター。</param>
        /// <param name="directionIndex">切り替えるディレクションのインデックス</param>
        /// <param name="fadeColor">フェード色</param>
        /// <param name="onComplete">結果通知のコールバック</param>
        public virtual void ChangeDirection(SetupParam param, int directionIndex, Color fadeColor, bool hideUi = true, Action onComplete = null)
        {
            // A maskFadeType of -1 selects the colour fade in ChangeDirectionAsync.
            this.ChangeDirection(param, directionIndex, fadeColor, -1, hideUi, onComplete);
        }
        /// <summary>
        /// ディレクションを切り替える。
        /// </summary>
        /// <param name="param">セットアップパラメーター。</param>
        /// <param name="directionIndex">切り替えるディレクションのインデックス</param>
        /// <param name="maskFadeType">使用するフェードタイプ</param>
        /// <param name="onComplete">結果通知のコールバック</param>
        public virtual void ChangeDirection(SetupParam param, int directionIndex, int maskFadeType, bool hideUi = true, Action onComplete = null)
        {
            // The black colour matters only when the maskFadeType passed in is negative.
            this.ChangeDirection(param, directionIndex, Color.black, maskFadeType, hideUi, onComplete);
        }
        /// <summary>
        /// フェードカラーを指定してディレクションを切り替える。
        /// </summary>
        /// <param name="param">セットアップパラメーター。</param>
        /// <param name="directionIndex">切り替えるディレクションのインデックス</param>
        /// <param name="fadeColor">フェードカラー</param>
        /// <param name="maskFadeType">使用するフェードタイプ</param>
        /// <param name="onComplete">結果通知のコールバック</param>
        public virtual void ChangeDirection(SetupParam param, int directionIndex, Color fadeColor, int maskFadeType, bool hideUi = true, Action onComplete = null)
        {
            // No handle is kept, so progress is seen only through onComplete or
            // CurrentDirectionPlayed, and Release's StopAllCoroutines ends it.
            this.StartCoroutine(
                this.ChangeDirectionAsync(param, directionIndex, fadeColor, maskFadeType, hideUi, onComplete)
            );
        }
        /// <summary>
        /// ディレクションを切り替える。
        /// </summary>
        /// <param name="param">セットアップパラメーター。</param>
        /// <param name="directionEnumIndex">切り替えるディレクションのインデックス</param>
        /// <param name="fadeColor">フェードカラー</param>
        /// <param name="onComplete">結果通知のコールバック</param>
        public virtual IEnumerator ChangeDirectionAsync(SetupParam param, int directionEnumIndex, Color fadeColor, bool hideUi = true, Action onComplete = null)
        {
            // -1 selects the colour fade.
            return this.ChangeDirectionAsync(param, directionEnumIndex, fadeColor, -1, hideUi, onComplete);
        }
        /// <summary>
        /// ディレクションを切り替える。
        /// </summary>
        /// <param name="param">セットアップパラメーター。</param>
        /// <param name="directionEnumIndex">切り替えるディレクションのインデックス</param>
        /// <param name="maskFadeType">使用するフェードタイプ</param>
        /// <param name="onComplete">結果通知のコールバック</param>
        public virtual IEnumerator ChangeDirectionAsync(SetupParam param, int directionEnumIndex, int maskFadeType, bool hideUi = true, Action onComplete = null)
        {
            // Black is used only if maskFadeType is negative.
            return this.ChangeDirectionAsync(param, directionEnumIndex, Color.black, maskFadeType, hideUi, onComplete);
        }
        /// <summary>
        /// ディレクションを切り替える。
        /// </summary>
        /// <param name="param">セットアップパラメーター。</param>
        /// <param name="directionEnumIndex">切り替えるディレクションのインデックス</param>
        /// <param name="fadeColor">フェードカラー</param>
        /// <param name="maskFadeType">使用するフェードタイプ</param>
        /// <param name="onComplete">結果通知のコールバック</param>
		protected virtual IEnumerator ChangeDirectionAsync(SetupParam param, int directionEnumIndex, Color fadeColor, int maskFadeType, bool hideUi = true, Action onComplete = null)
        {
            // For an out-of-range index, nothing is touched and onComplete runs during the first
            // step of the coroutine; for example, index 5 with 5 slots lands here.
            if (directionEnumIndex < 0 || directionEnumIndex >= this.directionPrefabs.Length)
            {
                onComplete.InvokeIfNotNull();
                yield break;
            }

            // 指定されたアニメーターが空だったら早期リターン.
            if (this.directionPrefabs[directionEnumIndex] == null)
            {
                onComplete.InvokeIfNotNull();
                yield break;
            }

            // UiManager非表示処理待機.
			var waitUiHideOver = new WaitUntil( () =>
			{
				// The waits read the UI state from the static scene accessor, so a main scene UI
				// must exist during a change. A UI that is not open yet stays Closed.
				return GameMainSceneBase.UI.CurrentState == UiBase.UiState.Hidden || GameMainSceneBase.UI.CurrentState == UiBase.UiState.Closed;
			});
            // UiManager表示処理待機.
			var waitUiShowOver = new WaitUntil( () =>
			{
				// Only Opened ends this wait, so a UI left Hidden or Closed keeps the change
				// waiting here.
				return GameMainSceneBase.UI.CurrentState == UiBase.UiState.Opened;
			});

			// Shared by the fade-out and the fade-in: it is cleared before each one and set by the
			// fader callback.
			var isFadeOver = false;
			var waitFadeOver = new WaitUntil( () =>
			{
				return isFadeOver;
			});

			var isDirectionLoadOver = false;
			var waitLoadOver = new WaitUntil( () =>
			{
				// The lambda reads CurrentDirection when it is polled, which is then the new
				// instance; it ends only when the SetUp callback has fired and that instance
				// reports its assets loaded.
				return this.CurrentDirection != null ? isDirectionLoadOver && this.CurrentDirection.IsLoadAssetsOver : isDirectionLoadOver;
			});

			// 演出終了再生処理を呼び出し。（３Ｄモデルを消すタイミングを制御したく利用する.)
			if (this.CurrentDirection != null)
			{
				yield return this.CurrentDirection.PlayExitDirection();
			}

			// With hideUi false the UI is left as it is and only the fade covers the swap.
			if (hideUi)
			{
				// UiManager非表示処理.
				GameMainSceneBase.UI.HideAllUI(true);
				// UiManager非表示処理の終わりを待機.
				yield return waitUiHideOver;
			}

			// フェードアウト処理を呼び出し.
			isFadeOver = false;
            // A negative maskFadeType uses the plain colour fade with fadeColor, and any other
            // value uses that mask fade type instead; both use a duration of 0.5 with InOutQuad
            // easing.
            if (maskFadeType < 0)
            {
                GameMainSceneBase.UI.UiFader.Show(fadeColor, 0.5f, DG.Tweening.Ease.InOutQuad, () =>
                {
                    isFadeOver = true;
                });
            }
            else
            {
                GameMainSceneBase.UI.UiFader.Show(maskFadeType, 0.5f, DG.Tweening.Ease.InOutQuad, () =>
                {
                    isFadeOver = true;
                });
            }
			// フェードアウトが終わるまで待機.
			yield return waitFadeOver;

            // フェードが真っ黒になったら前のディレクションを消す.
            if (this.CurrentDirection != null)
            {
                // Hide, Release, destroy and then null, in that order, so the load wait later sees
                // only the new direction.
                this.CurrentDirection.Hide();
                this.CurrentDirection.Release();
                DestroyImmediate(this.CurrentDirection.gameObject);
                this.CurrentDirection = null;

                GC.Collect();
			}

			// One frame passes between destroying the old direction and instantiating the new one.
			yield return null;

            // フェードが真っ黒になったら表示に必要なデータを編集する.
            this.CurrentDirection = this.LoadDirection(directionEnumIndex);

			// ３Ｄモデルのセットアップを行う.
			StartCoroutine(this.CurrentDirection.SetUp(param, -1, () =>
			{
				// Here the direction's SetUp gets -1 as its next index, whereas SetUp forwards the
				// value from PrepareDirectionData.
				isDirectionLoadOver = true;
			}));

			// 必要なデータが読み込まれるまで待機
			yield return waitLoadOver;

			yield return null;

			// Reset so that waitFadeOver now tracks the fade-in.
			isFadeOver = false;

			// 演出再生前に再生完了フラグを落としておく.
			this.CurrentDirectionPlayed = false;

			// 演出再生前にモデルを表示する.
			CurrentDirection.Show();
            // フェードインの開始.
            GameMainSceneBase.UI.UiFader.Hide(0.5f, DG.Tweening.Ease.InOutQuad, () =>
			{
				isFadeOver = true;
			});

            // ここで演出開始演出将来処理の再生.
            yield return this.CurrentDirection.PlayOpenDirection();

            // The opening is awaited before the fade wait, so a fade-in shorter than the opening
            // is already done here; CurrentDirectionPlayed is set only after both.
            yield return waitFadeOver;

            this.CurrentDirectionPlayed = true;

            // The UI is shown through GameSceneManager's current main scene, while the waits above
            // read GameMainSceneBase.UI.
            if (hideUi)
            {
                // Ui表示背処理.
                GameSceneManager.I.CurrentMainScene.UiManager.ShowAllUI(true);
                // Ui表示処理待機.
                yield return waitUiShowOver;
            }

            // 処理が完了したらコールバックの呼び出し.
            onComplete.InvokeIfNotNull();
        }

        /// <summary>
        /// Has no range or null check; callers must pass an index whose slot holds a prefab.
        /// </summary>
        protected DirectionBase LoadDirection(int directionEnumIndex)
        {
            return this.directionPrefabs[directionEnumIndex].gameObject.InstantiateGetComponent<DirectionBase>(this.ModelRoot, true);
        }
    }
}
