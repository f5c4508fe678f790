/*
 * Stage-clear panel for battle. It is hidden at setup and shown when the stage-clear notification
 * arrives. Its back button writes the in-game results to the player, releases the in-game data and
 * returns to the out-game main scene.
 */
using System.Collections;
using GALDARA.Jalvirio.Core;
using UnityEngine;

public class InGameBattleClearParts : UiPartsBase
{
    protected override UiEventData[] partsCustomEventDatas => new[]
    {
        new UiEventData()
        {
            eventKey = InGameNotificationEventKey.OnStageClearEventKey,
            targetMethod = OnStageClear
        },
    };

    public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData)
    {
        // The panel stays hidden until OnStageClear turns it on.
        gameObject.SetActive(false);
        yield break;
    }
    
    protected override void UpdateTextLanguage(MessageData newMessageData)
    {

    }

    private void OnStageClear(UiEventNotification notification)
    {
        gameObject.SetActive(true);
    }

    public void OnClickBack()
    {
        // The in-game results are applied to the player first, and only then is the in-game data
        // released.
        GameDataManager.I.Player.ClearStageApplyIngameData();
        GameDataManager.I.ReleaseIngameData();

        // When the whole game counts as cleared, everything is marked as opened.
        if (GameDataManager.I.IsGameClear())
        {
            //全部解放
            GameDataManager.I.System.SetAllOpended();
        }

        // Battle talk assets are stored only while the scene manager exists.
        if (GameSceneManager.IsValid)
        {
            GameTalkManager.I.StoreTalkAsset(GameTalkCondition.TalkLocation.Battle);
        }
        
        GameSceneManager.I.ChangeScene(GameSetting.Scene.GameSceneType.OutGameMain, null, () => { });
    }
}
