/*
 * Drives a scene's lifecycle as coroutines. SetupScene stores the scene data, runs the subclass
 * Prepare, sets up the UI manager and then the model manager with the scene parameter, starts the
 * scene BGM, then runs the OnSetupScene hook and the completion callback. OpenScene and ExitScene
 * disable input while the open or exit directions play. Release forwards to both managers, while
 * OnDestroy clears child sprites before calling the OnRelease hook.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace GALDARA.Jalvirio.Core
{
    public abstract class GameSceneBase : MonoBehaviour
    {
        [SerializeField] protected SceneModelManagerBase modelManager;
        [SerializeField] protected SceneUiManagerBase uiManager;

        [SerializeField] protected abstract GameSetting.Sound.BGM_ID sceneBGM { get; }
        protected GameSetting.Sound.Audio_ID usedAudio;
        /// <summary>
        /// Kept so subclasses can read the current scene's data after setup.
        /// </summary>
        protected ChangeSceneData data; // 現在のシーンの情報


        public SceneModelManagerBase ModelManager { get { return modelManager; } }
        public SceneUiManagerBase UiManager { get { return uiManager; } }

        public abstract GameSetting.Scene.GameSceneType SceneType { get; }

        /// <summary>
        /// Defaults to 30; subclasses can override it per scene.
        /// </summary>
        public virtual int TargetFrameRate { get { return 30; } }

        /// <summary>
        /// シーンのセットアップ
        /// </summary>
        public IEnumerator SetupScene(ChangeSceneData data, System.Action onComplete = null)
        {
            // 現在のシーンの情報を記憶
            this.data = data;

            // シーン固有の処理
            yield return Prepare(data);

            // UI is set up before the model. A missing manager only logs a warning, and setup
            // continues.
            if (UiManager != null)
            {
                // When data is null, the null-conditional passes null rather than throwing.
                yield return UiManager.SetUp(data?.sceneParam);
            }
            else
            {
                Debug.LogWarningFormat("[GameSceneBase - SetupScene] Can't find the SceneUiManager.(Scene Name : {0})", gameObject.name);
            }

            if (ModelManager != null)
            {
                yield return ModelManager.SetUp(data?.sceneParam);
            }
            else
            {
                Debug.LogWarningFormat("[GameSceneBase - SetupScene] Can't find the SceneModelManager.(Scene Name : {0})", gameObject.name);
            }

            // BGM starts only after both managers finish setup, and before the subclass
            // OnSetupScene hook runs.
            GameSoundManager.I.PlayBGM(sceneBGM);

            yield return OnSetupScene(data);

            onComplete.InvokeIfNotNull();
        }

        protected virtual IEnumerator OnSetupScene(ChangeSceneData data)
        {
            yield break;
        }

        /// <summary>
        /// シーン固有の初期化処理
        /// </summary>
        protected abstract IEnumerator Prepare(ChangeSceneData data);

        /// <summary>
        /// シーン自体の表示
        /// </summary>
        public IEnumerator OpenScene()
        {
            // Input stays disabled for the whole open direction and is re-enabled only when
            // OnSceneOpened completes.
            GameInputManager.I.SetInputEnable(false);
            yield return OnSceneOpened();
            GameInputManager.I.SetInputEnable(true);
        }

        protected virtual IEnumerator OnSceneOpened()
        {
            // The model direction finishes before the UI is shown, so the UI appears only after
            // the model's opening has played.
            if (ModelManager)
            {
                yield return ModelManager.PlayOpenDirection();
            }

            if (UiManager)
            {
                UiManager.ShowAllUI();
                yield return UiManager.PlayOpenDirection();
            }
        }

        /// <summary>
        /// シーン自体の終了
        /// </summary>
        public IEnumerator ExitScene()
        {
            GameInputManager.I.SetInputEnable(false);
            yield return OnExitScene();
            GameInputManager.I.SetInputEnable(true);
        }

        /// <summary>
        /// Runs in the reverse order of opening: the UI exit plays, the UI is hidden, and then the
        /// model exit plays.
        /// </summary>
        protected virtual IEnumerator OnExitScene()
        {
            if (uiManager != null)
            {
                yield return uiManager.PlayExitDirection();
                uiManager.HideAllUI();
            }
            if (modelManager != null)
            {
                yield return modelManager.PlayExitDirection();
            }
        }

        /// <summary>
        /// 解放
        /// </summary>
        public void Release()
        {
            if (ModelManager)
            {
                ModelManager.Release();
            }

            if (UiManager)
            {
                UiManager.Release();
            }
        }

        private void OnDestroy()
        {
            // Sprites are unloaded before the subclass OnRelease hook runs.
            UnLoadResource();
            OnRelease();
        }
        protected virtual void OnRelease()
        {
        }

        /// <summary>
        /// unstatic リソースをアンロード
        /// </summary>
        protected virtual void UnLoadResource()
        {
            // Passing true also collects components on inactive children, so hidden UI is cleared
            // too.
            var images = transform.GetComponentsInChildren<Image>(true);
            if (images != null && images.Length > 0)
            {
                for (var i = 0; i < images.Length; i++)
                {
                    images[i].sprite = null;
                }
            }

            var spRenderers = transform.GetComponentsInChildren<SpriteRenderer>(true);
            if (spRenderers != null && spRenderers.Length > 0)
            {
                for (var i = 0; i < spRenderers.Length; i++)
                {
                    spRenderers[i].sprite = null;
                }
            }

            Destroy(gameObject);
        }

    }
}
