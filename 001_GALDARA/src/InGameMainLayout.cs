/*
 * Describes the main map screen layout to the base class. Its parts enum includes the map display,
 * the map select list and a layout change part, and its index is the Main slot of the scene
 * manager's layout enum. Each click is forwarded as the clicked part's name joined with
 * UiPartsBase.OnClickFuncName. Setup and opening add nothing beyond the base behaviour.
 */
using System;
using System.Collections;
using GALDARA.Jalvirio.Core;
using UnityEngine;

public class InGameMainLayout : UiLayoutBase
{
    public enum UiPartsTypeEnum
    {
        IngameHpDisplayParts,
        IngameLocationDisplayParts,
        IngameCoinDisplayParts,
        IngamePointDisplayParts,
        IngameMapButtonParts,
        IngameMenuButtonParts,
        IngameMapDisplayParts,
        IngameMapSelectListParts,

        ChangeLayoutParts,

        ItemDisplayParts,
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
        yield return base.PlayOpenDirection();
    }

    public override int GetUiLayoutEnumIndex()
    {
        return (int)InGameMainSceneUiManager.LayoutTypeEnum.Main;
    }

    [EnumButton(typeof(UiPartsTypeEnum))]
    public void OnClick(int uiPartstTypeIndex)
    {
        base.OnClick(((UiPartsTypeEnum)uiPartstTypeIndex).ToString() + UiPartsBase.OnClickFuncName);
    }
}
