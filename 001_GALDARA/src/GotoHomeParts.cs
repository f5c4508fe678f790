/*
 * Button part that runs the base click handling and then switches the display to the Main
 * direction with the Home layout; setup and text language updates do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.UI;

public class GotoHomeParts : UiPartsBase
{
    public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData)
    {
        yield break;
    }

    public override void OnClick(UiEventNotification notification)
    {
        base.OnClick(notification);
        GameMainSceneBase.I.ChangeCurrentDisplay((int)OutGameMainSceneModelManager.DirectionType.Main,
            (int)OutGameMainSceneUiManager.LayoutTypeEnum.Home);
    }

    protected override void UpdateTextLanguage(MessageData newMessageData)
    {
    }
}
