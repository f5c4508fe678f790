/*
 * Shop-screen layout of the in-game main scene, reporting itself as the Shop layout index. Unlike
 * the rest and treasure layouts, it dispatches nothing on open and only plays the base open
 * direction. Clicks are routed by part name.
 */
using System;
using System.Collections;
using GALDARA.Jalvirio.Core;

public class InGameShopLayout : UiLayoutBase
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
        yield return base.PlayOpenDirection();
    }
    
    public override int GetUiLayoutEnumIndex()
    {
        return (int)InGameMainSceneUiManager.LayoutTypeEnum.Shop;
    }

    [EnumButton(typeof(UiPartsTypeEnum))]
    public void OnClick(int uiPartstTypeIndex)
    {
        // For example, index 8 maps to "IngameSimpleTalkPartsOnClick".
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
        IngameShopMenuParts,
        IngameSimpleTalkParts,
    }
}
