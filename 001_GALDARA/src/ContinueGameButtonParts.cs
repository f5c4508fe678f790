/*
 * Title-screen button part that resumes save slot 0. During setup it hides the button when that
 * slot has no data; a click loads the slot, then chooses the scene from what was loaded.
 */
using System.Collections;
using GALDARA.Jalvirio.Core;
using UnityEngine;

using static GameSetting.Scene;
using static GameSetting.Sound;

public class ContinueGameButtonParts : UiPartsBase
{
    public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData)
    {
        if (!GameDataManager.I.CheckPlayerDataExists(0))
        {
            partsRoot.gameObject.SetActiveCheck(false);
        }

        yield break;
    }

    public override void OnClick(UiEventNotification notification)
    {
        base.OnClick(notification);

        GameDataManager.I.LoadPlayerData(0);
        // A loaded run that is still in progress (IngameData set) resumes in InGameMain; otherwise
        // the player goes to OutGameMain.
        if (GameDataManager.I.Player.IngameData != null) GameSceneManager.I.ChangeScene(GameSceneType.InGameMain);
        else GameSceneManager.I.ChangeScene(GameSceneType.OutGameMain);
    }

    protected override void UpdateTextLanguage(MessageData newMessageData)
    {

    }
}
