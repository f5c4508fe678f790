/*
 * Title-screen button part that starts a new game in save slot 0, asking for confirmation first
 * when that slot already holds data.
 */
using System.Collections;
using GALDARA.Jalvirio.Core;
using UnityEngine;

using static GameSetting.Scene;
using static GameSetting.Sound;

public class NewGameButtonParts : UiPartsBase
{
    public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData)
    {
        yield break;
    }

    public override void OnClick(UiEventNotification notification)
    {
        base.OnClick(notification);

        // With existing data, a Yes/No dialog shows the NewGameSubmit message and only Yes goes
        // on; with no data the game starts at once.
        if (GameDataManager.I.CheckPlayerDataExists(0))
        {
            GameUiManager.I.OpenCommonDialog(
                MessageType.None,
                MessageType.NewGameSubmit,
                UiCommonDialog.ButtonType.YesAndNo,
                null,
                (res) =>
                {
                    if (!res) return;
                    else StartNewGame();
                });
        }
        else StartNewGame();
    }

    private void StartNewGame()
    {
        // The scene change is requested before player data is created, and the data is created
        // even when no scene manager is available.
        if (GameSceneManager.IsValid) GameSceneManager.I.ChangeScene(GameSceneType.OutGameMain);
        GameDataManager.I.CreatePlayerData();
    }

    protected override void UpdateTextLanguage(MessageData newMessageData)
    {

    }
}
