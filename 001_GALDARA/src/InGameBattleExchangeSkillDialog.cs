/*
 * Lets the player replace one held skill with a new one, optionally for a price. SetUp shows the
 * new skill on one side and lists held skills in a select group. The group's click event, hooked
 * in OnAwake, fills the other pane with the picked skill. OnClickExchange pays when selling,
 * learns the new skill into the picked skill's slot, runs the onExchange continuation, then
 * closes.
 */
using System;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 전투 승리 후 스킬 교체 UI
/// </summary>
public class InGameBattleExchangeSkillDialog : DialogBase
{
    [SerializeField] private Button changeSkillButton;
    [SerializeField] private SkillSwitchSelectButtonGroup skillSwitchSelectButtonGroup;
    [SerializeField] private UiAutoReplaceText holdSkillNameText;
    [SerializeField] private UiAutoReplaceText holdSkillDescriptionText;
    [SerializeField] private UiAutoReplaceText holdSkillCostText;
    [SerializeField] private UiAutoReplaceText holdSkillUseCountText;
    [SerializeField] private UiAutoReplaceText holdSkillRange;
    [SerializeField] private UiAutoReplaceText exchangeSkillNameText;
    [SerializeField] private UiAutoReplaceText exchangeSkillDescriptionText;
    [SerializeField] private UiAutoReplaceText exchangeSkillCostText;
    [SerializeField] private UiAutoReplaceText exchangeSkillUseCountText;
    [SerializeField] private UiAutoReplaceText exchangeSkillRangeText;
    [SerializeField] private UiAutoReplaceText priceText;
    [SerializeField] private SkillSwitchSelectButton fromSkillButton;
    [SerializeField] private SkillSwitchSelectButton toSkillButton;
    /// <summary>
    /// Set by SetUp; when true, the new skill costs CurrentPrice coins and the price panel is
    /// shown.
    /// </summary>
    private bool forSell;
    private SkillData exchangeSkill;
    private Action onExchange;

    /// <summary>
    /// 선택된 스킬을 대체하는 슬롯 ID
    /// </summary>
    private int exchangeSkillSlotIndex
    {
        get
        {
            // Read fresh on each access from the group's current selection, so it follows the
            // player's latest pick.
            return GameDataManager.I.Player.IngameData.CharaData.GetSkillSlotFormID(exchangeOriginSkill.ID);
        }
    }

    /// <summary>
    /// 선택된 스킬 데이터
    /// </summary>
    private SkillData exchangeOriginSkill
    {
        get
        {
            return skillSwitchSelectButtonGroup.CurrentSelectedSkillData;
        }
    }

    protected override void OnAwake()
    {
        // Subscribed on awake so every selection in the group refreshes the held-skill pane and
        // the button state.
        skillSwitchSelectButtonGroup.OnGroupButtonClickedEvent += UpdateSelectHoldSkillInfo;

        base.OnAwake();
    }

    public void SetUp(SkillData newSkillData, bool forSell, Action onExchange)
    {
        exchangeSkill = newSkillData;
        this.onExchange = onExchange;
        this.forSell = forSell;

        toSkillButton.SetUp(exchangeSkill, true, false);

        //소지중인 스킬
        skillSwitchSelectButtonGroup.SetUp(GameDataManager.I.Player.IngameData.CharaData.HoldSkillDatas, true, 0, true);

        UpdateExchangeSkillDataInfo();
    }

    private void UpdateExchangeSkillDataInfo()
    {
        exchangeSkillNameText.ChangeTextByKey(exchangeSkill.SkillName);
        exchangeSkillDescriptionText.ChangeTextByKey(exchangeSkill.SKillDescription, exchangeSkill.BaseDamage);
        // A Range of One shows the single-target label; any other value shows the all label.
        exchangeSkillRangeText.ChangeTextByKey(exchangeSkill.Range == SkillRange.One ? MessageType.Battle_Skill_Rang_One : MessageType.Battle_Skill_Rang_All);

        exchangeSkillCostText.text = exchangeSkill.NeedCost.ToString();

        // A UseCount of -1 is shown as ∞; any other value as its number.
        exchangeSkillUseCountText.text = exchangeSkill.UseCount == -1 ? "∞" : exchangeSkill.UseCount.ToString();

        if (forSell)
        {
            priceText.text = exchangeSkill.CurrentPrice.ToString();

            // In sell mode the button is enabled only when coins cover the price, e.g. 40 coins
            // against a price of 50 turns the price red and disables the button.
            bool isActive = GameDataManager.I.Player.Coin >= exchangeSkill.CurrentPrice;
            priceText.color = isActive ? Color.white : Color.red;
            changeSkillButton.interactable = isActive;

            priceText.transform.parent.gameObject.SetActiveCheck(true);
        }
        else
        {
            // Outside sell mode the price's parent object is hidden.
            priceText.transform.parent.gameObject.SetActiveCheck(false);
        }
    }


    private void UpdateSelectHoldSkillInfo(SkillData selectSkillData)
    {
        // Picking a held skill turns the button on, unless forSell keeps it off because coins are
        // short.
        changeSkillButton.interactable = !forSell || GameDataManager.I.Player.Coin >= exchangeSkill.CurrentPrice;
        holdSkillNameText.ChangeTextByKey(selectSkillData.SkillName);
        holdSkillDescriptionText.ChangeTextByKey(selectSkillData.SKillDescription, selectSkillData.BaseDamage);
        holdSkillRange.ChangeTextByKey(selectSkillData.Range == SkillRange.One ? MessageType.Battle_Skill_Rang_One : MessageType.Battle_Skill_Rang_All);

        holdSkillCostText.text = selectSkillData.NeedCost.ToString();

        holdSkillUseCountText.text = selectSkillData.UseCount == -1 ? "∞" : selectSkillData.UseCount.ToString();

        fromSkillButton.SetUp(selectSkillData, true, false);
    }

    public void OnClickExchange()
    {
        // Without a selected held skill, nothing is paid or learned.
        if (!exchangeOriginSkill)
        {
            return;
        }

        if (forSell)
        {
            // Coins are taken before learning, and the coin change is broadcast right away.
            GameDataManager.I.Player.UseCoin(exchangeSkill.CurrentPrice);
            UiEventNotificationCenter.I.Dispatch("PlayerCoinChangedEvent");
        }

        // exchangeSkillSlotIndex is evaluated as an argument before LearnNewSkill runs, so it
        // still finds the slot of the skill being replaced.
        GameDataManager.I.Player.IngameData.CharaData.LearnNewSkill(exchangeSkill.ID, exchangeSkillSlotIndex);

        // The continuation runs before Close.
        onExchange?.Invoke();

        Close();
    }

    public void OnClickHide()
    {
        Close();
    }

    protected override void OnRelease()
    {
    }

    protected override void UpdateTextLanguage(MessageData newMessageData)
    {
    }
}
