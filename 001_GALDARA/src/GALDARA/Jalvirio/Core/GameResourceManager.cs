/*
 * Loads assets from Unity Resources and hands them to callbacks. Each typed loader goes either to
 * Load, which starts a coroutine on this component and returns at once, or to LoadAsync, which the
 * caller yields on. While a request runs, its progress is reported once per frame, and then
 * onLoaded receives the asset cast to the requested type, or null. An empty or null path skips
 * loading, reporting progress 1 and a null result at once. On top of this, sprite helpers assign
 * to an Image and resize it, and model helpers instantiate the loaded prefab.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace GALDARA.Jalvirio.Core
{
    /// <summary>
    /// リソースマネージャ
    /// </summary>
    public class GameResourceManager : MonoBehaviour
    {
        /// <summary>
        /// None leaves the rect alone, NativeSize uses the sprite's pixel size, WithHeight keeps
        /// the width and derives the height, and WithWidth keeps the height and derives the width.
        /// </summary>
        public enum SpriteSizeApply
        {
            None = 0,
            NativeSize,
            WithHeight,
            WithWidth,
        }

        public static bool IsValid => Singleton<GameGlobalManagerBase>.IsValid() && Singleton<GameGlobalManagerBase>.I.Resource;

        public static GameResourceManager I
        {
            get
            {
                if (!Singleton<GameGlobalManagerBase>.IsValid())
                    return null;

                return Singleton<GameGlobalManagerBase>.I.Resource;
            }
        }

        /// <summary>
        /// Nothing to prepare; it exists so GameGlobalManagerBase.Start can yield on every manager
        /// the same way.
        /// </summary>
        public IEnumerator Setup()
        {
            yield break;
        }

        /// <summary>
        /// Stops the coroutines started on this component by Load, so their pending onLoaded
        /// callbacks never run.
        /// </summary>
        private void OnDestroy()
        {
            // 外で呼んだローディングを全て止める
            StopAllCoroutines();
        }

        //===============================================================================
        // リソースロード関数（ Sprite ）
        //===============================================================================

        /// <summary>
        /// 非同期ロード（スプライト - 汎用ロード）
        /// </summary>
        /// <param name="resourcePath"></param>
        /// <param name="onLoaded"></param>
        public void LoadSprite(string resourcePath, Action<Sprite> onLoaded = null, Action<float> onProgressUpdate = null)
        {
            // Returns at once, and the sprite arrives through onLoaded in a later frame.
            this.Load(resourcePath, onLoaded, onProgressUpdate);
        }

        /// <summary>
        /// 同期ロード（スプライト - 汎用ロード）
        /// </summary>
        /// <param name="resourcePath"></param>
        /// <param name="onLoaded"></param>
        /// <returns></returns>
        public IEnumerator LoadSpriteAsync(string resourcePath, Action<Sprite> onLoaded = null, Action<float> onProgressUpdate = null)
        {
            // Yield on this to wait until onLoaded has received the sprite.
            yield return this.LoadAsync(resourcePath, onLoaded, onProgressUpdate);
        }

        /// <summary>
        /// スプライトを対象のイメージに適用（スプライトサイズをリソースサイズに合わせる事が可能）
        /// </summary>
        /// <param name="targetImage"></param>
        /// <param name="resourcePath"></param>
        /// <param name="sizeApply"></param>
        /// <param name="onProgressUpdate"></param>
        /// <param name="onComplete"></param>
        public void LoadSpriteToImage(Image targetImage, string resourcePath, SpriteSizeApply sizeApply = SpriteSizeApply.None, Action onComplete = null, Action<float> onProgressUpdate = null)
        {
            // On an empty path or a missing Image, both callbacks run at once and the image is
            // left unchanged.
            if (resourcePath.IsEmptyOrNull() || targetImage == null)
            {
                onProgressUpdate.InvokeIfNotNull(1f);
                onComplete.InvokeIfNotNull();
                return;
            }

            // Paired with SetEnableCheck(true) inside SetSprite, which runs once the loaded sprite
            // has been assigned.
            if (targetImage != null)
                targetImage.SetEnableCheck(false);

            // SetSprite will throw on a null sprite with WithHeight or WithWidth, so those need
            // the path to point to an existing sprite.
            LoadSprite(resourcePath, (sprite) =>
            {
                // Runs when the load finishes, so onComplete fires only after the sprite and size
                // have been applied.
                SetSprite(targetImage, sprite, sizeApply);
                onComplete.InvokeIfNotNull();
            }, onProgressUpdate);
        }

        /// <summary>
        /// Spriteを設定
        /// </summary>
        /// <param name="targetImage"></param>
        /// <param name="targetSprite"></param>
        /// <param name="sizeApply"></param>
        public static void SetSprite(Image targetImage, Sprite targetSprite, SpriteSizeApply sizeApply = SpriteSizeApply.None)
        {
            // Static so it can be used without a manager instance; targetImage must not be null.
            targetImage.sprite = targetSprite;
            targetImage.SetEnableCheck(true);

            // 縦と横の比率を取得する
            float _rate = 1f;

            // The ratio is height over width, read only for the sizes that use it. For a 200x100
            // sprite it is 0.5, so WithHeight turns a width of 300 into a height of 150, and
            // WithWidth turns a height of 100 into a width of 200.
            if (sizeApply == SpriteSizeApply.WithHeight || sizeApply == SpriteSizeApply.WithWidth)
                _rate = targetSprite.textureRect.height / targetSprite.textureRect.width;

            // 元の大きさに引き伸ばす値を設定する
            switch (sizeApply)
            {
                case SpriteSizeApply.NativeSize:
                    // Sizes the rect to the sprite's own pixel size.
                    targetImage.SetNativeSize();
                    break;
                case SpriteSizeApply.WithHeight:
                    targetImage.rectTransform.sizeDelta = new Vector2(targetImage.rectTransform.sizeDelta.x, (targetImage.rectTransform.sizeDelta.x * _rate));
                    break;
                case SpriteSizeApply.WithWidth:
                    targetImage.rectTransform.sizeDelta = new Vector2(targetImage.rectTransform.sizeDelta.y / _rate, targetImage.rectTransform.sizeDelta.y);
                    break;
            }
        }

        //===============================================================================
        // リソースロード関数（ ObjectAsset ）
        //===============================================================================

        /// <summary>
        /// 非同期ロード（ObjectAsset - 汎用ロード）
        /// </summary>
        /// <param name="resourcePath"></param>
        /// <param name="onLoaded"></param>
        public void LoadModelPrefab(string resourcePath, Action<GameObject> onLoaded, Action<float> onProgressUpdate = null)
        {
            // Returns at once; onLoaded gets the prefab asset itself, not an instance.
            this.Load(resourcePath, onLoaded, onProgressUpdate);
        }

        /// <summary>
        /// 非同期ロード（ObjectAsset - 汎用ロード）
        /// </summary>
        /// <param name="resourcePath"></param>
        /// <param name="onLoaded"></param>
        /// <returns></returns>
        public IEnumerator LoadModelPrefabAsync(string resourcePath, Action<GameObject> onLoaded, Action<float> onProgressUpdate = null)
        {
            yield return this.LoadAsync(resourcePath, onLoaded, onProgressUpdate);
        }

        /// <summary>
        /// モデルを生成する
        /// </summary>
        /// <param name="resourcePath"></param>
        /// <param name="targetRoot"></param>
        /// <param name="instantiateActive"></param>
        /// <param name="onLoaded"></param>
        public void LoadModel(string resourcePath, Transform targetRoot, bool instantiateActive, Action<GameObject> onLoaded = null, Action<float> onProgressUpdate = null)
        {
            // A null prefab gives onLoaded a null instead of an instance. The bool is
            // Instantiate's third argument, which in Unity's (original, parent, bool) overload is
            // instantiateInWorldSpace: true keeps the prefab's world placement and false places it
            // relative to targetRoot.
            LoadModelPrefab(resourcePath, (prefab) =>
            {
                GameObject instObj = null;
                if (prefab != null)
                {
                    instObj = GameObject.Instantiate(prefab, targetRoot, instantiateActive);
                }
                onLoaded.InvokeIfNotNull(instObj);
            }, onProgressUpdate);
        }

        /// <summary>
        /// モデルを生成する（Sync）
        /// </summary>
        /// <param name="resourcePath"></param>
        /// <param name="targetRoot"></param>
        /// <param name="instantiateActive"></param>
        /// <param name="onLoaded"></param>
        public IEnumerator LoadModelSync(string resourcePath, Transform targetRoot, bool instantiateActive = true, Action<GameObject> onLoaded = null, Action<float> onProgressUpdate = null)
        {
            // Same as LoadModel, but the caller yields until the instance exists; the bool again
            // goes to Instantiate's instantiateInWorldSpace argument.
            yield return LoadModelPrefabAsync(resourcePath, (prefab) =>
            {
                GameObject instObj = null;
                if (prefab != null)
                {
                    instObj = GameObject.Instantiate(prefab, targetRoot, instantiateActive);
                }
                onLoaded.InvokeIfNotNull(instObj);
            }, onProgressUpdate);
        }

        //===============================================================================
        // リソースロード関数（汎用　ScriptableObjectData ）
        //===============================================================================

        /// <summary>
        /// ScriptableObjectDataを非同期ロード
        /// </summary>
        /// <param name="resourcePath"></param>
        /// <param name="onLoaded"></param>
        public void LoadScriptableObjectData<T>(string resourcePath, Action<T> onLoaded, Action<float> onProgressUpdate = null) where T : ScriptableObject
        {
            // Returns at once; GameMessageManager uses the yieldable form below instead.
            this.Load(resourcePath, onLoaded, onProgressUpdate);
        }

        /// <summary>
        /// ScriptableObjectDataを非同期ロード
        /// </summary>
        /// <param name="resourcePath"></param>
        /// <param name="onLoaded"></param>
        /// <returns></returns>
        public IEnumerator LoadScriptableObjectDataAsync<T>(string resourcePath, Action<T> onLoaded, Action<float> onProgressUpdate = null) where T : ScriptableObject
        {
            yield return this.LoadAsync(resourcePath, onLoaded, onProgressUpdate);
        }

        /// <summary>
        /// An empty path is answered in the same call, with no coroutine and no frame of delay.
        /// </summary>
        private void Load<T>(string resourcePath, Action<T> onLoaded, Action<float> onProgressUpdate = null) where T : UnityEngine.Object
        {
            if (resourcePath.IsEmptyOrNull())
            {
                onProgressUpdate.InvokeIfNotNull(1f);
                onLoaded.InvokeIfNotNull(default(T));
                return;
            }

            // The coroutine belongs to this component, so destroying it stops the load.
            StartCoroutine(LoadAsync(resourcePath, onLoaded, onProgressUpdate));
        }

        /// <summary>
        /// Repeats the empty-path check because the public Async wrappers call this directly.
        /// </summary>
        private IEnumerator LoadAsync<T>(string resourcePath, Action<T> onLoaded, Action<float> onProgressUpdate = null) where T : UnityEngine.Object
        {
            if (resourcePath.IsEmptyOrNull())
            {
                onProgressUpdate.InvokeIfNotNull(1f);
                onLoaded.InvokeIfNotNull(default(T));
                yield break;
            }

            // The path is relative to a Resources folder and is given without a file extension.
            var request = Resources.LoadAsync<T>(resourcePath);
            // Progress comes from request.progress once per frame; the loop ends when isDone, so
            // no call follows completion, and only the empty-path case reports exactly 1.
            while (!request.isDone)
            {
                onProgressUpdate.InvokeIfNotNull(request.progress);
                yield return null;
            }

            // The as-cast gives null both when nothing is at the path and when the asset is of
            // another type.
            onLoaded.InvokeIfNotNull(request.asset as T);
        }
    }
}
