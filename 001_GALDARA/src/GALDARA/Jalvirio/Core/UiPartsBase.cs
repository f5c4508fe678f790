/*
 * Base for UI parts. SetUp stores the layout context, registers each custom event listener with
 * UiEventNotificationCenter and runs the subclass's OnSetUp coroutine. After that it subscribes
 * UpdateTextLanguage to language changes and calls onComplete. OnDestroy undoes both
 * registrations, using the key-to-handler map built during SetUp. Parts also report the audio IDs
 * they will use, adding their own list to those of their animator objects, and can create dialogs
 * from prefabs.
 */
using System.Collections;
using System.Collections.Generic;
using static GameSetting.Sound;
using UnityEngine;

namespace GALDARA.Jalvirio.Core
{
    public abstract class UiPartsBase : MonoBehaviour, IVocal
    {
        /// <summary>
        /// UIパーツごとに登録するイベント情報
        /// </summary>
        public class UiEventData
        {
            public string eventKey;
            public UiEventNotificationCenter.OnNotification targetMethod;
        }

        /// <summary>
        /// Each entry adds its audio to GetUsedAudio; a null entry is skipped with a warning that
        /// gives its index.
        /// </summary>
        [SerializeField]
        AnimatorGameObject[] uiAnimatorGameObjects;

        /// <summary>
        /// OnClick イベントの関数名
        /// </summary>
        public const string OnClickFuncName = "OnClick";
        /// <summary>
        /// 登録しているイベント（Key と OnNotification）
        /// </summary>
        Dictionary<string, UiEventNotificationCenter.OnNotification> partsEventDic;

        /// <summary>
        /// Listeners are registered from this array in SetUp, after which the backing field is
        /// emptied, so overrides should return the data they want registered.
        /// </summary>
        protected virtual UiEventData[] partsCustomEventDatas { get; private set; } = new UiEventData[0];

        /// <summary>
        /// These fields are filled by SetUp and stay unset before it runs.
        /// </summary>
        protected RectTransform partsRoot;
        protected RectTransform dialogRoot;
        protected GameDataManagerBase gameData;

        public abstract IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData);
        protected abstract void UpdateTextLanguage(MessageData newMessageData);

        /// <summary>
        /// Overrides list the audio the part uses directly; the base contributes none.
        /// </summary>
        protected virtual Audio_ID[] UsedAudioArray { get { return new Audio_ID[0]; } }

        protected string uiPartsKey { get; private set; }
        protected SetupParam param;

        /// <summary>
        /// Listeners are registered before OnSetUp runs, so events raised while it runs already
        /// reach this part. onComplete runs only after the nested OnSetUp coroutine has finished.
        /// </summary>
        public IEnumerator SetUp(SetupParam param, string uiPartsKey, RectTransform partsRoot, RectTransform dialogRoot
            , GameDataManagerBase gameData, System.Action onComplete = null)
        {
            this.param = param;
            this.uiPartsKey = uiPartsKey;
            this.partsRoot = partsRoot;
            this.gameData = gameData;
            this.dialogRoot = dialogRoot;
            // partsごとに登録できるたぐいのイベント
            SetUpPartsEventDic();
            yield return OnSetUp(partsRoot, gameData);

            // ゲームで使用している言語の切替を受け取る
            if (GameUiManager.IsValid) { GameUiManager.I.AddLanguageChangedCallBack(UpdateTextLanguage, true); }
            onComplete.InvokeIfNotNull();
            yield break;
        }

        void SetUpPartsEventDic()
        {
            // The map is created once and kept, so a later SetUp adds to it, and a key that is
            // already present gets the newer handler.
            if (partsEventDic == null) partsEventDic = new Dictionary<string, UiEventNotificationCenter.OnNotification>();
            foreach(var customEventData in partsCustomEventDatas)
            {
                UiEventNotificationCenter.I.AddEventListener(customEventData.eventKey, customEventData.targetMethod);
                // If two entries share a key, only the last handler is recorded, so only that pair
                // is removed in OnDestroy.
                partsEventDic[customEventData.eventKey] = customEventData.targetMethod;
            }

            // Emptied after registration; a getter-only override is not affected, and the
            // center keeps a listener once however often SetUp runs.
            partsCustomEventDatas = new UiEventData[0];
        }

        /// <summary>
        /// Subclasses that override this need to call the base, or the language callback and event
        /// listeners stay registered.
        /// </summary>
        protected virtual void OnDestroy()
        {
            if (GameUiManager.IsValid) { GameUiManager.I.RemoveLanguageChangedCallBack(UpdateTextLanguage); }

            // 登録しているイベントの解除
            if (partsEventDic != null)
            {
                // SetUpPartsEventDic records each listener it adds in partsEventDic.
                foreach (var item in partsEventDic)
                {
                    UiEventNotificationCenter.I.RemoveEventListener(item.Key, item.Value);
                }
            }
        }

        /// <summary>
        /// Makes a dialog from its prefab under the current layout's dialog root, filling it.
        /// </summary>
        protected static T CreateDialog<T>(T prefab) where T : DialogBase
        {
            // Requires GameMainSceneBase and its current UI layout to exist.
            var dialogRoot = GameMainSceneBase.I.UiManager.CurrentUiLayout.DialogRoot;

            // The prefab is instantiated without a parent and reparented afterwards; SetParent
            // keeps the world position by default, so local position and scale are reset next.
            var dialog = Object.Instantiate(prefab.gameObject).GetComponent<T>();
            dialog.CachedRectTrans.SetParent(dialogRoot);
            dialog.CachedRectTrans.SetLocalPosition(Vector3.zero);
            dialog.CachedRectTrans.localScale = Vector3.one;
            dialog.CachedRectTrans.sizeDelta = dialogRoot.sizeDelta;
            return dialog;
        }

        /// <summary>
        /// このUIパーツで使う予定の音（パーティクルアニメなどなど）を取得する
        /// </summary>
        /// <returns>このUIパーツで使う予定の音IDリスト</returns>
        public Audio_ID[] GetUsedAudio()
        {
            // Starts from the part's own list and appends each animator object's IDs without
            // removing duplicates, so an ID listed in both appears twice.
            var usedAudioList = new List<Audio_ID>(UsedAudioArray);

            for (int i = 0; i < uiAnimatorGameObjects.Length; i++)
            {
                if (uiAnimatorGameObjects[i] != null)
                {
                    usedAudioList.AddRange(uiAnimatorGameObjects[i].GetUsedAudio());
                }
                else
                {
                    // The null element is skipped, so the result still covers the remaining
                    // objects.
                    Debug.LogWarningFormat("[EventBase - EventTopUiPartsBase] The uiparts(name:{0}) is set null EventAnimatorGameObject(index:{1})", gameObject.name, i);
                }
            }

            return usedAudioList.ToArray();
        }

        /// <summary>
        /// UIパーツのクリックイベント
        /// </summary>
        public virtual void OnClick(UiEventNotification notification)
        {
            // UIパーツが独自イベント起こす場合はこれをoverrideしてね
        }
    }
}
