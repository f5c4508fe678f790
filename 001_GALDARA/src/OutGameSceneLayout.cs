/*
 * Three out-of-game layouts, for difficulty selection, home and shop. Each ties itself to one
 * OutGameMainSceneUiManager.LayoutTypeEnum value and lists its UI parts in an enum exposed through
 * UiPartsEnumType. A button click arrives as an int, is cast to that enum, and is forwarded to
 * base.OnClick as the member name plus "OnClick". Setup does nothing in any of them.
 */
using System.Collections;
using System.Collections.Generic;
using EfficiencyAttributes;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.UI;

public class OutGameSceneDifficultyLayout : UiLayoutBase
{
    /// <summary>
    /// Order matters: the int a button passes is cast to this enum, so inserting or reordering
    /// members changes which name an index produces.
    /// </summary>
    public enum UiPartsTypeEnum
    {
        OptionMenuButtonParts,
        HpDisplayParts,
        LocationDisplayParts,
        CoinDisplayParts,
        PointDisplayParts,
        ItemDisplayParts,
        EasyBattleButtonParts,
        NormalBattleButtonParts,
        HardBattleButtonParts,
        BackToHomeParts
    }

    public override System.Type UiPartsEnumType => typeof(UiPartsTypeEnum);

    protected override IEnumerator OnSetUp()
    {
        yield break;
    }

    public override int GetUiLayoutEnumIndex()
    {
        // SimpleTalkParts compares the current layout's index with this value to choose its
        // in-game talk data.
        return (int)OutGameMainSceneUiManager.LayoutTypeEnum.DifficutySelect;
    }

    [EnumButton(typeof(UiPartsTypeEnum))]
    public void OnClick(int uiPartstTypeIndex)
    {
        // For example, index 6 casts to EasyBattleButtonParts and gives
        // "EasyBattleButtonPartsOnClick"; an index outside the enum formats as the plain number
        // instead.
        base.OnClick($"{(UiPartsTypeEnum)uiPartstTypeIndex}OnClick");
    }
}


public class OutGameSceneHomeLayout : UiLayoutBase
{
    /// <summary>
    /// The same index-to-name rule applies here; ChapterDiscriptionParts is index 11.
    /// </summary>
    public enum UiPartsTypeEnum
    {
        OptionMenuButtonParts,
        BattleStartButtonParts,
        HpDisplayParts,
        LocationDisplayParts,
        CoinDisplayParts,
        PointDisplayParts,
        ItemDisplayParts,
        OpenRestButtonParts,
        OpenWeaponShopButtonParts,
        OpenArmorShopButtonParts,
        OpenItemButtomParts,
        ChapterDiscriptionParts
    }

    public override System.Type UiPartsEnumType => typeof(UiPartsTypeEnum);

    protected override IEnumerator OnSetUp()
    {
        yield break;
    }

    public override int GetUiLayoutEnumIndex()
    {
        return (int)OutGameMainSceneUiManager.LayoutTypeEnum.Home;
    }

    [EnumButton(typeof(UiPartsTypeEnum))]
    public void OnClick(int uiPartstTypeIndex)
    {
        // For example, index 1 yields "BattleStartButtonPartsOnClick".
        base.OnClick($"{(UiPartsTypeEnum)uiPartstTypeIndex}OnClick");
    }
}


public class OutGameSceneShopLayout : UiLayoutBase
{
    public enum UiPartsTypeEnum
    {
        OptionMenuButtonParts,
        BackButtonParts,
        HpDisplayParts,
        LocationDisplayParts,
        CoinDisplayParts,
        PointDisplayParts,
        ItemDisplayParts,
        ShopMenuParts,
        SimpleTalkParts
    }

    public override System.Type UiPartsEnumType => typeof(UiPartsTypeEnum);

    protected override IEnumerator OnSetUp()
    {
        yield break;
    }

    /// <summary>
    /// This only forwards to the base open direction.
    /// </summary>
    public override IEnumerator PlayOpenDirection()
    {
        yield return base.PlayOpenDirection();
    }

    public override int GetUiLayoutEnumIndex()
    {
        return (int)OutGameMainSceneUiManager.LayoutTypeEnum.Shop;
    }

    [EnumButton(typeof(UiPartsTypeEnum))]
    public void OnClick(int uiPartstTypeIndex)
    {
        base.OnClick($"{(UiPartsTypeEnum)uiPartstTypeIndex}OnClick");
    }
}
