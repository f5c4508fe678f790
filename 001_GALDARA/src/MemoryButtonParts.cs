/*
 * Memory button part for the title menu that hides its own root during setup, so the button is not
 * shown, and whose click handler does nothing.
 */
using System.Collections;
using GALDARA.Jalvirio.Core;
using UnityEngine;

using static GameSetting.Scene;
using static GameSetting.Sound;

public class MemoryButtonParts : UiPartsBase
{
    [SerializeField] private MemoryDialog memoryDialogPrefab;
    private MemoryDialog memoryDialog;
    private MemoryData[] memoryDatas;

    public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData)
    {
        partsRoot.gameObject.SetActiveCheck(false);
        yield break;
    }

    public override void OnClick(UiEventNotification notification)
    {
    }

    protected override void UpdateTextLanguage(MessageData newMessageData)
    {

    }
}
