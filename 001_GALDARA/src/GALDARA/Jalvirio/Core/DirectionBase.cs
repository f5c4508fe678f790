using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static GameSetting.Sound;

namespace GALDARA.Jalvirio.Core
{
    /// <summary>
    /// Base of a scene's direction (its backgrounds, characters and their opening and closing
    /// acts). The model manager instantiates it, sets it up, and shows, plays and releases it.
    /// </summary>
    public abstract class DirectionBase : MonoBehaviour
    {
        /// <summary>
        /// State to change a loaded direction to.
        /// </summary>
        public class DirectionStateInfo
        {
            public int BgState;
        }

        [SerializeField]
        private Camera bgCamera = default;
        public Camera BgCamera
        {
            get { return this.bgCamera; }
        }

        /// <summary>
        /// One background per value of BgStateEnumType, in enum order.
        /// </summary>
        [SerializeField, EfficiencyAttributes.EnumArray("BgStateEnumType")]
        private GameObject[] bgRoots = new GameObject[0];

        public abstract Type BgStateEnumType { get; }

        /// <summary>
        /// This direction's slot in the model manager's direction enum.
        /// </summary>
        protected abstract int CurrentDirectionEnumIndex { get; }

        /// <summary>
        /// Sound effects loaded with the direction, besides those of its IVocal children.
        /// </summary>
        protected virtual Audio_ID[] UsedSeList => new Audio_ID[0];

        protected SetupParam param;

        private int currentBgStateEnumIndex;
        private List<Audio_ID> directionSeList = new List<Audio_ID>(32);

        /// <summary>
        /// True once the sound effects have loaded.
        /// </summary>
        public bool IsLoadAssetsOver { get; private set; }

        /// <summary>
        /// 準備時に利用するデータを用意する。
        /// </summary>
        protected abstract void Prepare();
        /// <summary>
        /// 表示する背景のインデックスを返却する。
        /// </summary>
        protected abstract void PrepareBackGroundStateData(ref int currentBgStateEnumIndex);
        /// <summary>
        /// 独自の初期化処理。
        /// </summary>
        protected abstract IEnumerator OnSetUp();
        /// <summary>
        /// 独自の解放処理。
        /// </summary>
        protected virtual void OnRelease() { }

        public abstract IEnumerator PlayOpenDirection();
        public abstract IEnumerator PlayExitDirection();

        public int GetDirectionEnumIndex()
        {
            return this.CurrentDirectionEnumIndex;
        }

        /// <summary>
        /// Picks the background state, starts loading the sound effects and runs OnSetUp;
        /// onComplete may come before the sounds are loaded, which IsLoadAssetsOver tells.
        /// nextDirectionEnumIndex is the model manager's follow-up choice; no direction acts on it.
        /// </summary>
        public IEnumerator SetUp(SetupParam param, int nextDirectionEnumIndex, Action onComplete = null)
        {
            this.param = param;

            this.Prepare();
            this.PrepareBackGroundStateData(ref this.currentBgStateEnumIndex);

            this.directionSeList.AddRange(this.UsedSeList);
            foreach (var vocal in GetComponentsInChildren<IVocal>(true))
            {
                this.directionSeList.AddRange(vocal.GetUsedAudio());
            }
            this.LoadSE();

            yield return this.OnSetUp();

            onComplete.InvokeIfNotNull();
        }

        /// <summary>
        /// 解放。
        /// </summary>
        public void Release()
        {
            this.OnRelease();

            if (GameSoundManager.IsValid)
            {
                GameSoundManager.I.UnloadSE(this.directionSeList);
            }
            this.directionSeList.Clear();
        }

        private void LoadSE()
        {
            this.IsLoadAssetsOver = false;
            if (!GameSoundManager.IsValid)
            {
                this.IsLoadAssetsOver = true;
                return;
            }
            GameSoundManager.I.LoadSE(this.directionSeList, () =>
            {
                this.IsLoadAssetsOver = true;
            });
        }

        public bool IsShow()
        {
            return this.gameObject.activeSelf;
        }

        public void Show()
        {
            this.gameObject.SetActiveCheck(true);
        }

        public void Hide()
        {
            this.gameObject.SetActiveCheck(false);
        }

        /// <summary>
        /// Shows the background of the current state and hides the others.
        /// </summary>
        protected void ShowAllBg()
        {
            for (var i = 0; i < this.bgRoots.Length; i++)
            {
                if (this.bgRoots[i] != null)
                {
                    this.bgRoots[i].SetActiveCheck(i == this.currentBgStateEnumIndex);
                }
            }
        }

        /// <summary>
        /// Plays the given state on every active AnimatorGameObject of the direction; an empty
        /// name plays each one's start state.
        /// </summary>
        protected void AllAnimatorControllerPlayAnimation(string animationName = "", int layer = -1)
        {
            foreach (var animatorGameObject in GetComponentsInChildren<AnimatorGameObject>())
            {
                animatorGameObject.PlayAnimation(animationName, layer);
            }
        }

        /// <summary>
        /// Switches the loaded direction to another background state.
        /// </summary>
        public IEnumerator ChangeDirectionState(DirectionStateInfo stateInfo, Action onComplete = null)
        {
            this.currentBgStateEnumIndex = stateInfo.BgState;
            this.ShowAllBg();
            onComplete.InvokeIfNotNull();
            yield break;
        }
    }
}
