/*
 * Base for UI screens, driving each one through the states listed in UiState. Open, Close, Show
 * and Hide each check the current state, set a transitional state, run a subclass hook, and enable
 * or disable the Canvas and CanvasGroup. They then hand the animation to a UiMovementBase supplied
 * by the subclass; its completion callback sets the final state and runs the matching after-hook.
 * Each state change can play a sound from an array indexed by state, and a closed UI may destroy
 * its own object. The movement coroutine is stopped on destroy.
 */
using EfficiencyAttributes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GALDARA.Jalvirio.Core
{
    /// <summary>
    /// UIの基底クラス
    /// </summary>
    public abstract class UiBase : MonoBehaviour, IUiInterface, IVocal
    {
        /// <summary>
        /// PlayStateChangeAudio indexes uiStateChangeAudio by each member's integer value, so
        /// adding or reordering members changes which sound plays.
        /// </summary>
        public enum UiState
        {
            Opening,
            Opened,
            Closing,
            Closed,
            Hidding,
            Hidden,
            Showing
        }

        [SerializeField] private RectTransform cachedRectTrans;
        [SerializeField] private Canvas cachedCanvas;
        [SerializeField] private CanvasGroup cachedCanvasGroup;
        [SerializeField] private RectTransform movementRectTrans;
        /// <summary>
        /// One sound per UiState, laid out in the enum's order.
        /// </summary>
        [SerializeField, EnumArray(typeof(UiState), false)]
        private GameSetting.Sound.Audio_ID[] uiStateChangeAudio;

        /// <summary>
        /// True by default, so state sounds stay silent unless a subclass overrides this to return
        /// false.
        /// </summary>
        protected virtual bool IsMuteStateSE { get; set; } = true;

        /// <summary>
        /// Starts Closed, the only state from which Open succeeds.
        /// </summary>
        private UiState currentState = UiState.Closed;

        /// <summary>
        /// UIのトランスフォーム (自動キャッシュ)
        /// </summary>
        public RectTransform CachedRectTrans
        {
            // != null follows Unity's null rules, so an unassigned or destroyed cached component is
            // looked up again.
            get { return cachedRectTrans != null ? cachedRectTrans : (cachedRectTrans = this.transform as RectTransform); }
        }

        /// <summary>
        /// UIのCanvas (自動キャッシュ)
        /// </summary>
        public Canvas CachedCanvas
        {
            // Null when the object has no Canvas, which makes Open, Close, Show and Hide all
            // return false.
            get { return cachedCanvas != null ? cachedCanvas : (cachedCanvas = this.GetComponent<Canvas>()); }
        }

        /// <summary>
        /// UIのCanvasGroup (自動キャッシュ)
        /// </summary>
        public CanvasGroup CachedCanvasGroup
        {
            // Null when absent; SetActive skips a missing CanvasGroup.
            get { return cachedCanvasGroup != null ? cachedCanvasGroup : (cachedCanvasGroup = this.GetComponent<CanvasGroup>()); }
        }

        /// <summary>
        /// 移動対象のRectTransform
        /// </summary>
        public RectTransform MovementRectTrans
        {
            // Not looked up automatically; it is only what was assigned in the inspector.
            get { return movementRectTrans; }
        }

        /// <summary>
        /// 自動消去の判断
        /// </summary>
        protected abstract bool isAutoDestroyOnClosed { get; }

        /// <summary>
        /// 移動処理
        /// </summary>
        private UiMovementBase uiMovementBase;

        /// <summary>
        /// 移動処理を返す
        /// </summary>
        protected abstract UiMovementBase uiMovement { get; }

        /// <summary>
        /// UIの現状態
        /// </summary>
        public UiState CurrentState
        {
            get
            {
                return this.currentState;
            }
            private set
            {
                // Assigning the current state again does nothing and plays no sound.
                if (this.currentState == value) { return; }
                this.currentState = value;
                // Plays for every actual change, including transitional ones; for example, Open
                // plays the Opening sound and later the Opened sound.
                this.PlayStateChangeAudio(this.currentState);
            }
        }

        /// <summary>
        /// カスタマイズの利用オーディオ
        /// </summary>
        protected virtual GameSetting.Sound.Audio_ID[] customUsedAudio
        {
            // Returns a new empty array; subclasses override it to add sounds that GetUsedAudio
            // collects.
            get { return new GameSetting.Sound.Audio_ID[0]; }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Awake()
        {
            // OnAwake runs first, so the object returned by uiMovement may depend on setup done
            // there.
            this.OnAwake();

            this.uiMovementBase = this.uiMovement;
            // uiMovement must return a non-null object; the movement starts its coroutines on this
            // owner.
            this.uiMovementBase.SetOwnerUi(this);
            // Starts with the Canvas and CanvasGroup disabled, matching the initial Closed state.
            this.SetActive(false);
        }

        protected virtual void OnAwake() { }

        /// <summary>
        /// 初期化2
        /// </summary>
        private void Start()
        {
            if (GameUiManager.IsValid)
            {
                // Registered in Start and removed in OnDestroy.
                GameUiManager.I.AddLanguageChangedCallBack(UpdateTextLanguage, true);
            }

            this.OnStart();
        }

        protected virtual void OnStart() { }

        /// <summary>
        /// 廃棄
        /// </summary>
        private void OnDestroy()
        {
            if (GameUiManager.IsValid)
            {
                GameUiManager.I.RemoveLanguageChangedCallBack(UpdateTextLanguage);
            }

            // Dispose stops any running movement coroutine before the subclass release hook runs.
            if (this.uiMovementBase != null)
            {
                this.uiMovementBase.Dispose();
                this.uiMovementBase = null;
            }

            // OnRelease runs last, after unregistering and disposing the movement.
            this.OnRelease();
        }

        protected abstract void OnRelease();

        protected abstract void UpdateTextLanguage(MessageData newMessageData);

        protected virtual void OnOpen() { }

        /// <summary>
        /// UIを開く.
        /// </summary>
        public virtual bool Open(Action onComplete = null)
        {
            // [ error인 상황 ]
            if (this.CachedCanvas == null)
            {
                return false;
            }
            // Only a Closed UI can open; calls during any transition return false and never call
            // onComplete.
            if (this.CurrentState != UiState.Closed)
            {
                return false;
            }


            // OnOpen runs with the state already Opening and before the canvas is enabled.
            this.CurrentState = UiState.Opening;
            this.OnOpen();
            this.SetActive(true);

            // Returns the movement's result; the state becomes Opened only in the completion
            // callback.
            return this.uiMovementBase.Open(() =>
            {
                this.CurrentState = UiState.Opened;
                // The caller's callback runs before the OnOpended hook.
                onComplete.InvokeIfNotNull();
                this.OnOpended();
            });
        }

        protected virtual void OnOpended() { }

        protected virtual void OnClose() { }

        /// <summary>
        /// UIを閉じる.
        /// </summary>
        public virtual bool Close(Action onComplete = null)
        {
            // [ error인 상황 ]
            if (this.CachedCanvas == null)
            {
                return false;
            }
            // Close works from Opened, which is animated, or Hidden, which is immediate.
            if (this.CurrentState != UiState.Opened && this.CurrentState != UiState.Hidden)
            {
                return false;
            }

            switch (this.CurrentState)
            {
                case UiState.Opened:
                    this.CurrentState = UiState.Closing;
                    OnClose();
                    return this.uiMovementBase.Close(() =>
                    {
                        this.SetActive(false);
                        this.CurrentState = UiState.Closed;
                        onComplete.InvokeIfNotNull();
                        this.OnClosed();
                        // Destruction comes after the callbacks, so onComplete and OnClosed still
                        // see a live object.
                        if (this.isAutoDestroyOnClosed)
                        {
                            GameObject.Destroy(this.gameObject);
                        }
                    });

                // A hidden UI is already disabled, so it closes at once without animation; OnClose
                // is not called here, but by default OnHide called it when hiding.
                case UiState.Hidden:
                    this.SetActive(false);
                    this.CurrentState = UiState.Closed;
                    onComplete.InvokeIfNotNull();
                    this.OnClosed();
                    if (this.isAutoDestroyOnClosed)
                    {
                        GameObject.Destroy(this.gameObject);
                    }
                    return true;
            }

            return false;
        }

        protected virtual void OnClosed() { }

        /// <summary>
        /// By default, Show reuses the open hook, OnShowed reuses the opened hook and OnHide reuses
        /// the close hook, so subclasses overriding only the open and close hooks also cover
        /// showing and hiding.
        /// </summary>
        protected virtual void OnShow()
        {
            OnOpen();
        }

        /// <summary>
        /// UIを表示
        /// </summary>
        public virtual bool Show(Action onComplete = null)
        {
            // [ error인 상황 ]
            if (this.CachedCanvas == null)
            {
                return false;
            }
            // Show only works from Hidden; a Closed UI must use Open instead.
            if (this.CurrentState != UiState.Hidden)
            {
                return false;
            }


            this.CurrentState = UiState.Showing;
            this.OnShow();
            this.SetActive(true);

            return this.uiMovementBase.Show(() =>
            {
                // Showing ends in Opened rather than a separate state, so a shown UI can be hidden
                // or closed like an opened one.
                this.CurrentState = UiState.Opened;
                onComplete.InvokeIfNotNull();
                this.OnShowed();
            });
        }

        protected virtual void OnShowed()
        {
            OnOpended();
        }

        protected virtual void OnHide()
        {
            OnClose();
        }

        /// <summary>
        /// UIを隠す
        /// </summary>
        public virtual bool Hide(Action onComplete = null)
        {
            // [ error인 상황 ]
            if (this.CachedCanvas == null)
            {
                return false;
            }
            // Only an Opened UI can be hidden.
            if (this.CurrentState != UiState.Opened)
            {
                return false;
            }

            // As in Close, the hook runs before the movement starts.
            this.CurrentState = UiState.Hidding;
            this.OnHide();

            return this.uiMovementBase.Hide(() =>
            {
                // Hiding disables the canvas but never destroys the object, so Show or Close can
                // follow.
                this.SetActive(false);
                this.CurrentState = UiState.Hidden;
                onComplete.InvokeIfNotNull();
                this.OnHidden();
            });
        }

        protected virtual void OnHidden() { }

        /// <summary>
        /// 状态异动SE播放
        /// </summary>
        /// <param name="targetState">异动状态</param>
        protected void PlayStateChangeAudio(UiState targetState)
        {
            if (GameSoundManager.IsValid && !this.IsMuteStateSE)
            {
                // Requires uiStateChangeAudio to hold an entry for every UiState, indexed by the
                // state's integer value.
                GameSoundManager.I.PlaySE(this.uiStateChangeAudio[((int)targetState)]);
            }
        }

        /// <summary>
        /// 利用するオーディオIDのリストを取得する.
        /// 自身を含めマネージャに登録していて、子要素に存在するオーディオを拾い上げます
        /// </summary>
        public GameSetting.Sound.Audio_ID[] GetUsedAudio()
        {
            var result = new List<GameSetting.Sound.Audio_ID>(16);

            // Passing true includes inactive children. The result also contains this component
            // itself, since UiBase is an IVocal.
            var childVocal = this.GetComponentsInChildren<IVocal>(true);

            foreach (var vocal in childVocal)
            {
                // Skips itself; calling its own GetUsedAudio here would recurse without end.
                if (this != vocal as UnityEngine.Object)
                {
                    result.AddRange(vocal.GetUsedAudio());
                }
            }

            // Adds every state sound and the subclass's custom sounds; duplicates are not removed.
            result.AddRange(this.uiStateChangeAudio);
            result.AddRange(this.customUsedAudio);

            return result.ToArray();
        }

        /// <summary>
        /// アクティブ状態を設定する
        /// </summary>
        private void SetActive(bool active)
        {
            // Only the Canvas and CanvasGroup components are toggled; the GameObject stays active,
            // so movement coroutines started on it keep running.
            if (this.CachedCanvas != null) { this.CachedCanvas.enabled = active; }
            if (this.CachedCanvasGroup != null) { this.CachedCanvasGroup.enabled = active; }
        }

        /// <summary>
        /// UI移動処理の基底クラス
        /// </summary>
        public abstract class UiMovementBase : IUiInterface, IDisposable
        {
            /// <summary>
            /// Set by SetOwnerUi from UiBase.Awake; coroutines are started on this component.
            /// </summary>
            protected UiBase ownerUi;
            private Coroutine uiMovementCoroutine;

            /// <summary>
            /// 移動中か
            /// </summary>
            public bool IsMoving { get; private set; }

            /// <summary>
            /// Onwer設定
            /// </summary>
            /// <param name="ownerUi"></param>
            public void SetOwnerUi(UiBase ownerUi)
            {
                this.ownerUi = ownerUi;
            }

            /// <summary>
            /// UIを開く移動処理
            /// </summary>
            public bool Open(Action onComplete = null)
            {
                // A request made while a move is running is rejected, and its onComplete is never
                // called.
                if (this.IsMoving)
                {
                    return false;
                }

                this.IsMoving = true;
                // The wrapper clears IsMoving before the caller's callback runs, so that callback
                // may start another move.
                this.uiMovementCoroutine = this.ownerUi.StartCoroutine(OpenUiMove(() =>
                {
                    this.IsMoving = false;
                    onComplete.InvokeIfNotNull();
                }));
                return true;
            }

            protected abstract IEnumerator OpenUiMove(Action onComplete);

            /// <summary>
            /// UIを閉じる移動処理
            /// </summary>
            public bool Close(Action onComplete = null)
            {
                if (this.IsMoving)
                {
                    return false;
                }

                this.IsMoving = true;
                this.uiMovementCoroutine = this.ownerUi.StartCoroutine(CloseUiMove(() =>
                {
                    this.IsMoving = false;
                    onComplete.InvokeIfNotNull();
                }));
                return true;
            }

            protected abstract IEnumerator CloseUiMove(Action onComplete);

            /// <summary>
            /// UIを隠す移動処理
            /// </summary>
            public virtual bool Hide(Action onComplete = null)
            {
                // By default, hiding and showing reuse the close and open animations.
                return this.Close(onComplete);
            }

            /// <summary>
            /// UIを表示する移動処理
            /// </summary>
            public virtual bool Show(Action onComplete = null)
            {
                return this.Open(onComplete);
            }

            public void Dispose()
            {
                // A stopped coroutine never reaches its completion callback, so neither the
                // owner's final state change nor the caller's callback runs.
                if (this.ownerUi != null && this.uiMovementCoroutine != null)
                {
                    this.ownerUi.StopCoroutine(this.uiMovementCoroutine);
                }
                this.OnDispose();
            }

            protected virtual void OnDispose() { }
        }
    }
}
