/*
 * Root manager that owns one of each subsystem manager and starts them in a fixed order. Each
 * manager comes from its serialized field, or is found among the children on first access and
 * cached. Start yields on each Setup coroutine in turn, so each subsystem is fully set up before
 * the next one begins. The order matters: Data must finish before Message, which reads the saved
 * language, and Input and Resource must finish before Message, whose language load blocks input
 * and loads through the resource manager.
 */
using System.Collections;
using UnityEngine;

namespace GALDARA.Jalvirio.Core
{
    public abstract class GameGlobalManagerBase : Singleton<GameGlobalManagerBase>
    {
        [SerializeField]
        private GameMessageManager messageManager;
        /// <summary>
        /// The != test follows Unity's null rules, so an unassigned or destroyed manager is
        /// searched for again.
        /// </summary>
        public GameMessageManager Message => messageManager != null ? messageManager : (messageManager = GetComponentInChildren<GameMessageManager>());

        [SerializeField]
        private GameResourceManager resourceManager;
        public GameResourceManager Resource => resourceManager != null ? resourceManager : (resourceManager = GetComponentInChildren<GameResourceManager>());

        [SerializeField]
        private GameSceneManager sceneManager;
        public GameSceneManager Scene => sceneManager != null ? sceneManager : (sceneManager = GetComponentInChildren<GameSceneManager>());

        [SerializeField]
        private GameSoundManager soundManager;
        public GameSoundManager Sound => soundManager != null ? soundManager : (soundManager = GetComponentInChildren<GameSoundManager>());

        [SerializeField]
        private GameUiManager uiManager;
        public GameUiManager Ui => uiManager != null ? uiManager : (uiManager = GetComponentInChildren<GameUiManager>());

        [SerializeField]
        private GameYielderManager yielderManager;
        public GameYielderManager Yielder => yielderManager != null ? yielderManager : (yielderManager = GetComponentInChildren<GameYielderManager>());

        [SerializeField]
        private GameInputManager inputManager;
        public GameInputManager Input => inputManager != null ? inputManager : (inputManager = GetComponentInChildren<GameInputManager>());

        [SerializeField]
        private GameDataManagerBase dataManager;
        /// <summary>
        /// The lookup is by the abstract type, so any concrete subclass placed among the children
        /// is found.
        /// </summary>
        public GameDataManagerBase Data => dataManager != null ? dataManager : (dataManager = GetComponentInChildren<GameDataManagerBase>());

        public GameSetting.Message.Language SystemLanguage { get; private set; }

        protected override void OnInit()
        {
        }

        /// <summary>
        /// Unity runs an IEnumerator Start as a coroutine, and yielding a nested IEnumerator waits
        /// until that coroutine has ended.
        /// </summary>
        protected virtual IEnumerator Start()
        {
            yield return Input.Setup();
            yield return Yielder.Setup();
            yield return Resource.Setup();
            yield return Data.Setup();
            yield return Message.Setup();
            yield return Sound.Setup();
            yield return Ui.Setup();
            yield return Scene.Setup();
        }

        private void OnDestroy()
        {
        }
    }
}
