/*
 * Rest-screen layout of the in-game main scene, reporting itself as the Rest layout index. Opening
 * it first dispatches the rest-select dialog notification and then plays the base open direction.
 * Button clicks are routed by part name.
 */
using System;
using System.Collections;
using GALDARA.Jalvirio.Core;
using UnityEngine;

public class InGameRestLayout : UiLayoutBase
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
        // The dialog notification goes out before the base open direction runs.
        UiEventNotificationCenter.I.Dispatch(InGameNotificationEventKey.ShowRestSelectDialogEventKey);
        yield return base.PlayOpenDirection();
    }
    
    public override int GetUiLayoutEnumIndex()
    {
        return (int)InGameMainSceneUiManager.LayoutTypeEnum.Rest;
    }

    [EnumButton(typeof(UiPartsTypeEnum))]
    public void OnClick(int uiPartstTypeIndex)
    {
        // An index becomes a handler name from the enum name plus "OnClick"; for example, index 7
        // gives "IngameRestSelectPartsOnClick".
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
        IngameRestSelectParts,
    }
}
