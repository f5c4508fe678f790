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
    }
}
