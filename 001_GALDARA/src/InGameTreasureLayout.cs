/*
 * Treasure-screen layout of the in-game main scene, reporting itself as the Treasure layout index.
 * Opening it dispatches the treasure-menu notification before playing the base open direction.
 * Clicks are routed to handlers named after the parts enum.
 */
using System;
using System.Collections;
using GALDARA.Jalvirio.Core;
using UnityEngine;

public class InGameTreasureLayout : UiLayoutBase
{
    public override Type UiPartsEnumType
    {
        get { return typeof(UiPartsTypeEnum);}
    }

    protected override IEnumerator OnSetUp()
    {
        yield break;
    }
    
    public override IEnumerator PlayOpenDirection()
    {
        // The menu notification goes out before the base open direction runs.
        UiEventNotificationCenter.I.Dispatch(InGameNotificationEventKey.ShowTreasureMenuEventKey);
        yield return base.PlayOpenDirection();
    }
    
    public override int GetUiLayoutEnumIndex()
    {
        return (int)InGameMainSceneUiManager.LayoutTypeEnum.Treasure;
    }

    [EnumButton(typeof(UiPartsTypeEnum))]
    public void OnClick(int uiPartstTypeIndex)
    {
        // For example, index 7 maps to "IngameTreasureMenuPartsOnClick".
        base.OnClick($"{(UiPartsTypeEnum)uiPartstTypeIndex}OnClick");
    }
    
    public enum UiPartsTypeEnum
    {
        IngameHpDisplayParts,
        IngameLocationDisplayParts,
        IngameCoinDisplayParts,
        IngamePointDisplayParts,
        IngameMapButtonParts,
        IngameMenuButtonParts,
        ItemDisplayParts,
        IngameTreasureMenuParts,
    }
}
