using System.Collections;
using GALDARA.Jalvirio.Core;
using UnityEngine;

/// <summary>
/// Defeat panel. It starts hidden and appears when the player dies; going back fails the run.
/// </summary>
public class InGameBattleFaildParts : UiPartsBase
{
    protected override UiEventData[] partsCustomEventDatas => new[]
    {
        new UiEventData()
        {
            eventKey = InGameNotificationEventKey.OnPlayerDieEventKey,
            targetMethod = OnPlayerDie
        },
    };

    public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData)
    {
        gameObject.SetActive(false);
        yield break;
    }

    protected override void UpdateTextLanguage(MessageData newMessageData)
    {
    }

    private void OnPlayerDie(UiEventNotification notification)
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// The run is recorded as failed, losing its data and half the coins, before leaving for town.
    /// </summary>
    public void OnClickBack()
    {
        GameDataManager.I.Player.FailToClearIngameData();
        GameDataManager.I.ReleaseIngameData();

        GameSceneManager.I.ChangeScene(GameSetting.Scene.GameSceneType.OutGameMain, null, () => { });
    }
}
