/*
 * Button part for one dungeon difficulty. On setup it disables the button when the current chapter
 * has not unlocked that difficulty. On click it creates in-game data for the difficulty, saves the
 * player and switches to the in-game main scene.
 */
using System.Collections;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.UI;

public class GotoDungeonDifficutyParts : UiPartsBase
{
    [SerializeField] protected MapDifficulty mapDifficulty;

    public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData)
    {
        // This compares the enums' underlying values, so any difficulty greater than the chapter's
        // UnlockMap is locked; GetComponentInChildren disables only the first Button found under
        // the root.
        if (GameDataManager.I.GetCurrentChapterProgressData().UnlockMap < mapDifficulty)
        {
            partsRoot.GetComponentInChildren<Button>().interactable = false;
        }
        yield break;
    }

    public override void OnClick(UiEventNotification notification)
    {
        base.OnClick(notification);
        GameDataManager.I.Player.CreateIngameData(this.mapDifficulty);
        // Save runs after CreateIngameData, so the new in-game data is part of what is saved
        // before the scene changes.
        GameDataManager.I.Player.Save();
        Singleton<GameGlobalManagerBase>.I.Scene.ChangeScene(GameSetting.Scene.GameSceneType.InGameMain);
    }

    protected override void UpdateTextLanguage(MessageData newMessageData)
    {
    }
}
