/*
 * Defines the title scene: it selects BGM1 and the Title scene type, does nothing in the prepare
 * and setup steps, and leaves opening and release to the base scene.
 */
using static GameSetting.Scene;
using System.Collections;
using GALDARA.Jalvirio.Core;
using UnityEngine;

public class TitleScene : GameMainSceneBase
{
    protected override GameSetting.Sound.BGM_ID sceneBGM => GameSetting.Sound.BGM_ID.BGM1;

    public override GameSceneType SceneType => GameSceneType.Title;

    protected override IEnumerator Prepare(ChangeSceneData data)
    {
        yield break;
    }

    protected override IEnumerator OnSetupScene(ChangeSceneData data)
    {
        yield break;
    }

    protected override IEnumerator OnSceneOpened()
    {
        yield return base.OnSceneOpened();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

}
