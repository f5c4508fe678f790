using UnityEngine;
using static GameSetting.Scene;

namespace GALDARA.Jalvirio.Core
{
    /// <summary>
    /// サブ シーン基底クラス。
    /// </summary>
    public abstract class GameSubSceneBase : GameSceneBase
    {
        /// <summary>
        /// サブ シーンが所属するメインシーンのシーンタイプ
        /// </summary>
        public abstract GameSceneType MainSceneType { get; }

        /// <summary>
        /// フレームレート
        /// </summary>
        public sealed override int TargetFrameRate
        {
            get
            {
                // Every sub scene runs at a fixed 30 frames per second; the override is sealed, so
                // derived sub scenes cannot change it.
                return 30;
            }
        }
    }
}
