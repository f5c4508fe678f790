/*
 * Button part that switches to the difficulty select layout in the Main direction, unless the
 * player already has recorded clears.
 */
using System.Collections;
using System.Collections.Generic;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.UI;

public class GotoDungeonParts : UiPartsBase
{
    public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData)
    {
        yield break;
    }

    public override void OnClick(UiEventNotification notification)
    {
        // A ClearTotalCount of 0 passes through; any positive count shows the OK dialog and
        // returns before base.OnClick, skipping both the base click handling and the layout
        // change.
        if (GameDataManager.I.Player.ClearTotalCount > 0)
        {
            GameUiManager.I.OpenCommonDialog(MessageType.None, MessageType.ProductVersionOpenIn,
                UiCommonDialog.ButtonType.OK, null, null, null, null);
            return;
        }
        base.OnClick(notification);
        GameMainSceneBase.I.ChangeCurrentDisplay((int)OutGameMainSceneModelManager.DirectionType.Main,
            (int)OutGameMainSceneUiManager.LayoutTypeEnum.DifficutySelect);
    }

    protected override void UpdateTextLanguage(MessageData newMessageData)
    {
    }
}
