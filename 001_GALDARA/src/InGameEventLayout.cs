/*
 * Describes the event screen layout. It gives the base class its parts enum and the Event layout
 * index, and forwards each button click as the part's name joined with
 * UiPartsBase.OnClickFuncName. Opening dispatches ShowEventDialogEvent before the base open
 * direction runs, so listeners can show the event dialog as the layout appears.
 */
using System;
using System.Collections;
using GALDARA.Jalvirio.Core;
using UnityEngine;

public class InGameEventLayout : UiLayoutBase
{
    public enum UiPartsTypeEnum
    {
        IngameHpDisplayParts,
        IngameLocationDisplayParts,
        IngameCoinDisplayParts,
        IngamePointDisplayParts,
        IngameMapButtonParts,
        IngameMenuButtonParts,

        ItemDisplayParts,

        IngameEventParts,
    }

    public override Type UiPartsEnumType
    {
        get
        {
            return typeof(UiPartsTypeEnum);
        }
    }

    protected override IEnumerator OnSetUp()
    {
        yield break;
    }

    public override IEnumerator PlayOpenDirection()
    {
        UiEventNotificationCenter.I.Dispatch("ShowEventDialogEvent");
        yield return base.PlayOpenDirection();
    }

    public override int GetUiLayoutEnumIndex()
    {
        return (int)InGameMainSceneUiManager.LayoutTypeEnum.Event;
    }

    [EnumButton(typeof(UiPartsTypeEnum))]
    public void OnClick(int uiPartstTypeIndex)
    {
        base.OnClick(((UiPartsTypeEnum)uiPartstTypeIndex).ToString() + UiPartsBase.OnClickFuncName);
    }

}
