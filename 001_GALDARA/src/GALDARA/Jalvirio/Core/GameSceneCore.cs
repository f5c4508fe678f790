/*
 * Data passed along on a scene change. SetupParam is an empty class for per-scene setup arguments,
 * and ChangeSceneData pairs the sub-scene types to add with such a parameter.
 */
namespace GALDARA.Jalvirio.Core
{
    /// <summary>
    /// シーンセットアップ時に引数を渡したい時に使用する
    /// </summary>
    public class SetupParam
    {

    }

    /// <summary>
    /// Built only through Create, since the constructor is private.
    /// </summary>
    public class ChangeSceneData
    {
        /// <summary>
        /// シーンマネージャに追加するシーンタイプ
        /// </summary>
        public GameSetting.Scene.GameSceneType[] subSceneTypes;
        /// <summary>
        /// シーンマネージャに追加するシーンに渡すパラメータ
        /// </summary>
        public SetupParam sceneParam;

        private ChangeSceneData(GameSetting.Scene.GameSceneType[] subSceneTypes, SetupParam sceneParam)
        {
            this.subSceneTypes = subSceneTypes;
            this.sceneParam = sceneParam;
        }

        /// <summary>
        /// The array reference is stored as given, so later changes to the caller's array show
        /// through; sceneParam may be left null.
        /// </summary>
        public static ChangeSceneData Create(GameSetting.Scene.GameSceneType[] subSceneTypes, SetupParam sceneParam = null)
        {
            return new ChangeSceneData(subSceneTypes, sceneParam);
        }
    }
}
