/*
 * Describes the battle screen layout to the base layout class. It exposes its enum of UI parts,
 * reports the Battle slot of the scene manager's layout enum as its index, and turns each button
 * click into a name-based call on the base class. Setup and the open direction add nothing beyond
 * the base behaviour.
 */
using System;
using System.Collections;
using GALDARA.Jalvirio.Core;
using UnityEngine;

public class InGameBattleLayout : UiLayoutBase
{

    /// <summary>
    /// The base class receives this enum's type through UiPartsEnumType. Each member's name is also
    /// part of the click handler name, so renaming a member changes the name sent on click.
    /// </summary>
    public enum UiPartsTypeEnum
    {
        IngameHpDisplayParts,
        IngameLocationDisplayParts,
        IngameCoinDisplayParts,
        IngamePointDisplayParts,
        IngameMapButtonParts,
        IngameMenuButtonParts,
        IngamePlayerHpDisplayParts,
        IngamePlayerBuffDisplayParts,
        IngameCommandControllerPanelParts,
        IngameMonsterHpDisplayParts,
        IngameMonsterNextActionParts,
        IngameMonsterBuffDisplayParts,
        IngameMonsterSelectParts,
        IngameDamageDisplayParts,
        IngameSkillMessageDisplayParts,
        IngameResultDisplayParts,
        ItemDisplayParts,
        SpeedAdjustParts,
        ClearParts,
        FaildParts,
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
        return (int)InGameMainSceneUiManager.LayoutTypeEnum.Battle;
    }

    [EnumButton(typeof(UiPartsTypeEnum))]
    public void OnClick(int uiPartstTypeIndex)
    {
        // The click sound is skipped when the sound manager is not valid, but the click is still
        // forwarded.
        if (GameSoundManager.IsValid)
        {
            GameSoundManager.I.PlaySE(GameSetting.Sound.Audio_ID.ButtonClickYes);
        }
        base.OnClick(((UiPartsTypeEnum)uiPartstTypeIndex).ToString() + UiPartsBase.OnClickFuncName);
    }

}
