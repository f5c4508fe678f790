/*
 * Out-of-game main scene. It plays BGM2, runs the chapter clear check in Prepare, and starts the
 * street talk before running the base scene setup.
 */
using System.Collections;
using static GameSetting;
using static GameSetting.Sound;
using GALDARA.Jalvirio.Core;

public class OutGameMainScene : GameMainSceneBase
{
    public override GameSetting.Scene.GameSceneType SceneType => GameSetting.Scene.GameSceneType.OutGameMain;
    protected override BGM_ID sceneBGM => BGM_ID.BGM2;

    protected override IEnumerator Prepare(ChangeSceneData data)
    {
        GameDataManager.I.CheckAndSetChapterClear();
        yield break;
    }

    protected override IEnumerator OnSetupScene(ChangeSceneData data)
    {
        // The talk is only started here, not awaited; the base setup coroutine is yielded right
        // after it.
        GameTalkManager.I.TryStartTalkAsync(GameTalkCondition.TalkLocation.Street);
        yield return base.OnSetupScene(data);
    }

    protected override IEnumerator OnSceneOpened()
    {
        return base.OnSceneOpened();
    }
}
