using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Skill button in the shop that also shows the skill's current price.
/// </summary>
public class InGameBattleShopSkillButton : SkillSwitchSelectButton
{
    [SerializeField]
    protected UiAutoReplaceText         priceText;

    public override void OnSetUp()
    {
        // An emptied slot (a bought skill) has no skill and shows no price.
        this.priceText.text = this.Skill != null ? this.Skill.CurrentPrice.ToString() : string.Empty;
    }
}
