/*
 * Button part whose click only opens an OK common dialog with the ProductVersionOpenIn message;
 * unlike the other navigation parts it skips base.OnClick and changes no display.
 */
using System.Collections;
using System.Collections.Generic;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.UI;

public class GotoShopParts : UiPartsBase
{
    [SerializeField]
    private BuildingType buildingType;

    public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData)
    {
        yield break;
    }
    
    public override void OnClick(UiEventNotification notification)
    {
        GameUiManager.I.OpenCommonDialog(MessageType.None, MessageType.ProductVersionOpenIn,
            UiCommonDialog.ButtonType.OK, null, null, null, null);
    }

    protected override void UpdateTextLanguage(MessageData newMessageData)
    {
    }
}
