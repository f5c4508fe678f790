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
        this.priceText.text = this.Skill.CurrentPrice.ToString();
    }
}
