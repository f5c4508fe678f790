namespace GALDARA.Jalvirio.Core
{
    /// <summary>
    /// Base of the main scenes (title, town, run): the one scene that holds the screen, reached
    /// through the scene manager's current main scene.
    /// </summary>
    public abstract class GameMainSceneBase : GameSceneBase
    {
        /// <summary>
        /// The current main scene; null while the scene manager is missing or no main scene is
        /// loaded.
        /// </summary>
        public static GameMainSceneBase I => GameSceneManager.IsValid ? GameSceneManager.I.CurrentMainScene : null;

        public static bool IsValid => I != null;

        /// <summary>
        /// UI manager of the current main scene; throws when none is loaded.
        /// </summary>
        public static SceneUiManagerBase UI => I.UiManager;

        /// <summary>
        /// Switches layout and direction together, handing the same param to both: the direction
        /// changes while the UI is hidden, after the new layout is set up (releasing the old layout
        /// drops the shared event centre, so listeners must be bound before the direction plays).
        /// </summary>
        public void ChangeCurrentDisplay(int directionEnumIndex, int layoutEnumIndex, SetupParam param = null, bool skipExitDirection = false)
        {
            UiManager.ChangeUiLayout(param, layoutEnumIndex, true, skipExitDirection, null,
                ModelManager.ChangeDirectionAsync(param, directionEnumIndex, UnityEngine.Color.black, false));
        }

        /// <summary>
        /// Builds the screen again from the current data, after the caller has changed it: the UI
        /// is hidden, then UI and model are set up (in SetupScene's order, so the layout and
        /// direction follow the data) and the scene is opened again.
        /// </summary>
        public void ReloadAll(SetupParam uiParam = null, SetupParam modelParam = null, System.Action onComplete = null)
        {
            StartCoroutine(ReloadAllAsync(uiParam, modelParam, onComplete));
        }

        private System.Collections.IEnumerator ReloadAllAsync(SetupParam uiParam, SetupParam modelParam, System.Action onComplete)
        {
            GameInputManager.I.SetInputEnable(false);
            yield return HideUi();

            // The old direction goes first, while the event centre it listens on still exists.
            ModelManager.Release();
            yield return UiManager.SetUp(uiParam);
            yield return ModelManager.SetUp(modelParam);
            GameSoundManager.I.PlayBGM(sceneBGM);

            // A reload asked for while the scene was still opening (the next map) finds the UI
            // shown again by the opening; it is hidden so that OpenScene shows the new layout.
            yield return HideUi();

            // OpenScene blocks input again while it opens.
            GameInputManager.I.SetInputEnable(true);
            yield return OpenScene();
            onComplete.InvokeIfNotNull();
        }

        /// <summary>
        /// Hides the UI once a show or hide under way has ended.
        /// </summary>
        private System.Collections.IEnumerator HideUi()
        {
            yield return new UnityEngine.WaitUntil(() => UiManager.CurrentState == UiBase.UiState.Opened || UiManager.CurrentState == UiBase.UiState.Hidden);
            var isHidden = false;
            UiManager.HideAllUI(true, () => isHidden = true);
            yield return new UnityEngine.WaitUntil(() => isHidden);
        }
    }
}
