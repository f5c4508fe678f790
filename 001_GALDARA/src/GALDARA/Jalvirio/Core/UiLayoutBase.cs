/*
 * Base for a full-screen UI layout. It spawns UI parts from enum-indexed prefabs into matching
 * roots, wires each part's click to a notification center event, and collects the sound effect ids
 * used by the parts and by vocal children. SetUp stretches the layout to its parent, takes the
 * notification center singleton, sets up the parts, gathers vocal audio, starts loading the
 * collected sounds and then runs OnSetUp. IsLoadAssetsOver becomes true once that load reports
 * back. Release disposes the notification center, destroys the parts and unloads the collected
 * sounds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static GameSetting.Sound;

namespace GALDARA.Jalvirio.Core
{
    /// <summary>
    /// シーン毎のレイアウト基底クラス。
    /// </summary>
    public abstract class UiLayoutBase : MonoBehaviour
	{
		[SerializeField]
		private RectTransform mainRoot = default;

        [SerializeField]
		private RectTransform cacheTransform = default;
		/// <summary>
		/// キャッシュした自身のRectTransform。
		/// </summary>
		public RectTransform CacheTransform
		{
			get { return this.cacheTransform != null ? this.cacheTransform : (this.cacheTransform = this.GetComponent<RectTransform>()); }
		}
        /// <summary>
        /// キャッシュしたCanvasコンポーネント。
        /// </summary>
		[SerializeField]
        private Canvas cacheCanvas = default;
		public Canvas CacheCanvas
        {
            get { return this.cacheCanvas != null ? this.cacheCanvas : (this.cacheCanvas = this.GetComponent<Canvas>()); }
        }

		[SerializeField]
		private RectTransform uiHeaderRoot = default;
		public RectTransform UiHeaderRoot
		{
			get { return this.uiHeaderRoot; }
		}

		[SerializeField]
		private RectTransform uiBodyRoot = default;
		public RectTransform UiBodyRoot
		{
			get { return this.uiBodyRoot; }
		}
		[SerializeField]
		private RectTransform uiFooterRoot = default;
		public RectTransform UiFooterRoot
		{
			get { return this.uiFooterRoot; }
		}

		[SerializeField]
		private RectTransform dialogRoot = default;
        /// <summary>
        /// ＵＩパーツ演出フェードレイヤー。
        /// </summary>
		public RectTransform DialogRoot
        {
            get { return this.dialogRoot; }
        }

        /// <summary>
        /// uiPartsRoot and uiPartsPrefabs share one enum; SetUpUiParts loops over the root array's
        /// length and indexes the prefab array with it, so the prefab array must be at least as
        /// long.
        /// </summary>
        [SerializeField, EfficiencyAttributes.EnumArray("UiPartsEnumType")]
		protected RectTransform[] uiPartsRoot = default;

        [SerializeField, EfficiencyAttributes.EnumArray("UiPartsEnumType")]
        private UiPartsBase[] uiPartsPrefabs = default;

        protected UiPartsBase[] uiParts;

        protected UiEventNotificationCenter UiEventNotificationCenter;

        /// <summary>
        /// Filled by SetUpUiParts and SetUpUiVocal; it can hold duplicates and is passed whole to
        /// LoadSE and UnLoadSE.
        /// </summary>
        private List<Audio_ID> layoutSeList = new List<Audio_ID>(64);

		public abstract Type UiPartsEnumType { get; }

		public abstract int GetUiLayoutEnumIndex();

		protected bool isLoadUiPartsSeOver;
        protected bool IsLoadSeOver
        {
            get { return isLoadUiPartsSeOver; }
        }

        /// <summary>
        /// Only sound loading counts here, since each part's SetUp has already been awaited inside
        /// SetUp.
        /// </summary>
        public bool IsLoadAssetsOver
        {
            get { return this.IsLoadSeOver; }
        }

        protected SetupParam param;

		public IEnumerator SetUp(SetupParam param)
		{
            this.param = param;

            // Anchors from zero to one with zero offsets make the layout fill its parent rect.
            this.CacheTransform.anchorMin = Vector2.zero;
            this.CacheTransform.anchorMax = Vector2.one;

            this.CacheTransform.offsetMin = Vector2.zero;
            this.CacheTransform.offsetMax = Vector2.zero;

            // Taken from the singleton that the UI manager creates before any layout is set up.
            this.UiEventNotificationCenter = Core.UiEventNotificationCenter.I;

            // Order matters: parts and vocal children must fill layoutSeList before LoadSE submits
            // it.
            yield return this.SetUpUiParts();
            yield return this.SetUpUiVocal();
			this.LoadSE();

			// 個別の初期化処理.
			yield return this.OnSetUp();
		}

		/// <summary>
		/// ＵＩパーツボイスの初期化。
		/// </summary>
		protected IEnumerator SetUpUiVocal()
		{
			var vocalComponents = GetComponentsInChildren<IVocal>(true);
			foreach (var uiVocal in vocalComponents)
			{
				// GetComponentsInChildren includes this object itself, so the layout skips itself
				// when it implements IVocal.
				if (this == uiVocal as UiLayoutBase)
                    continue;

                this.layoutSeList.AddRange(uiVocal.GetUsedAudio());
			}

            yield break;
        }

		protected IEnumerator SetUpUiParts()
		{
            this.uiParts = new UiPartsBase[this.uiPartsRoot.Length];
            for (var i = 0; i < this.uiPartsRoot.Length; i++)
            {
                var partIndex = i;
                var uiPartsPrefab = this.uiPartsPrefabs[partIndex];

				// key is the enum member name for this slot; the click event name is key followed
				// by UiPartsBase.OnClickFuncName.
				var key = Enum.GetName(this.UiPartsEnumType, Enum.ToObject(this.UiPartsEnumType, partIndex));

				// With no prefab, the slot's root, if any, is deactivated and the uiParts entry
				// stays null.
				if (uiPartsPrefab == null)
                {
                    if(this.uiPartsRoot[partIndex] != null)
                    {
                        this.uiPartsRoot[partIndex].gameObject.SetActiveCheck(false);
                    }

					continue;
                }

                // With a prefab but no root, nothing is instantiated and the entry stays null.
                if(this.uiPartsRoot[partIndex] != null)
                {
					// ＵＩパーツのインスタンス化.
					var targetUiParts = uiPartsPrefab.gameObject.InstantiateGetComponent<UiPartsBase>(this.uiPartsRoot[partIndex], true);

					// ＵＩパーツセットアップ.
					yield return targetUiParts.SetUp(this.param, key, this.uiPartsRoot[partIndex], this.DialogRoot, Singleton<GameGlobalManagerBase>.I.Data, null);

					// ＵＩパーツ登録.
					this.UiEventNotificationCenter.AddEventListener((key + UiPartsBase.OnClickFuncName), _notification =>
                    {
                        // targetUiParts is declared inside the loop, so each listener calls its
                        // own part.
                        targetUiParts.OnClick(_notification);
                    });

					this.uiParts[partIndex] = targetUiParts;

                    this.layoutSeList.AddRange(targetUiParts.GetUsedAudio());
				}
			}

            yield return null;
		}

		/// <summary>
		/// 解放処理.
		/// </summary>
		public void Release()
        {
            // Listeners are dropped before the parts they call are destroyed.
            this.UnbindUiEvent();

			if (this.uiParts != null)
            {
                for (var i = 0; i < this.uiParts.Length; i++)
                {
                    if (this.uiParts[i] != null)
                    {
                        DestroyImmediate(this.uiParts[i].gameObject);
                    }
                }
            }

            if (this.layoutSeList != null && this.layoutSeList.Count > 0)
            {
                this.UnLoadSE(this.layoutSeList);
            }
            // Started without waiting on the operation it returns.
            Resources.UnloadUnusedAssets();
        }
        protected void UnbindUiEvent()
        {
            UiEventNotificationCenter.I.Dispose();
        }

        protected virtual void LoadSE()
        {
            // Reset first so that IsLoadAssetsOver stays false until the callback; with no sound
            // manager it becomes true at once.
            this.isLoadUiPartsSeOver = false;
            if (!GameSoundManager.IsValid)
            {
                this.isLoadUiPartsSeOver = true;
                return;
            }
            GameSoundManager.I.LoadSE(this.layoutSeList, () =>
            {
                this.isLoadUiPartsSeOver = true;
            });
        }

        protected virtual void UnLoadSE(List<Audio_ID> audioIds)
        {
            if (!GameSoundManager.IsValid)
                return;

            GameSoundManager.I.UnloadSE(audioIds);
        }
        protected virtual void UnLoadSE(Audio_ID[] audioIds)
        {
            if (!GameSoundManager.IsValid)
                return;

            GameSoundManager.I.UnloadSE(audioIds);
        }

        /// <summary>
        /// ＵＩレイアウトの個別データ初期化処理.
        /// </summary>
        protected abstract IEnumerator OnSetUp();

        public virtual IEnumerator PlayOpenDirection()
        {
            yield break;
        }

        public virtual IEnumerator PlayExitDirection()
        {
            yield break;
        }

        protected virtual void OnClick(string eventKey)
        {
            // Sends the key to the shared singleton rather than the field cached in SetUp.
            UiEventNotificationCenter.I.Dispatch(eventKey);
        }

        public virtual void EscapeClose() { }

        /// <summary>
        /// 表示する。
        /// </summary>
        public void Show()
        {
			this.UiHeaderRoot.gameObject.SetActiveCheck(true);
			this.UiBodyRoot.gameObject.SetActive(true);
			this.UiFooterRoot.gameObject.SetActiveCheck(true);
			this.DialogRoot.gameObject.SetActiveCheck(true);
		}

        /// <summary>
        /// 非表示にする。
        /// </summary>
        public void Hide()
        {
			this.UiHeaderRoot.gameObject.SetActiveCheck(false);
			this.UiBodyRoot.gameObject.SetActive(false);
			this.UiFooterRoot.gameObject.SetActiveCheck(false);
			this.DialogRoot.gameObject.SetActiveCheck(false);
		}

        public Audio_ID[] GetUsedAudio()
        {
            // Returns a copy of the list, duplicates included.
            return this.layoutSeList.ToArray();
        }
    }
}
