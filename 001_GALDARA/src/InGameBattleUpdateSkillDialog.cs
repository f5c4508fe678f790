/*
 * Upgrades a held skill to its next-level version, either by paying coins or by using a count of
 * free upgrades. SetUp lists the held skills that have a next level and stores the mode and
 * callbacks. Selecting a skill fills a side-by-side view of the current and next skill and sets
 * whether the upgrade button works. OnClickUpdateSkill puts the next skill into the old skill's
 * slot, then reruns SetUp with the stored state. The exception is when the last free upgrade is
 * used: then it completes and closes instead.
 */
using System;
using System.Linq;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.UI;

public class InGameBattleUpdateSkillDialog : DialogBase
{
    [SerializeField]
    private Transform                           emptySkillToUpdateRoot;
    [SerializeField]
    private Transform                           normalSkillToUpdateRoot;
    [SerializeField]
    private Transform                           updateSkillRoot;
    [SerializeField]
    private SkillSwitchSelectButtonGroup        skillSwitchSelectButtonGroup;

    [SerializeField]
    private UiAutoReplaceText                   baseSkillNameText;
    [SerializeField]
    private UiAutoReplaceText                   baseSkillDescriptionText;
    [SerializeField]
    private UiAutoReplaceText                   baseSkillRangeText;
    [SerializeField]
    private UiAutoReplaceText                   baseSkillCostText;
    [SerializeField]
    private UiAutoReplaceText                   baseSkillUseCountText;

    [SerializeField]
    private UiAutoReplaceText                   updatedSkillNameText;
    [SerializeField]
    private UiAutoReplaceText                   updatedSkillDescriptionText;
    [SerializeField]
    private UiAutoReplaceText                   updatedSkillRange;
    [SerializeField]
    private UiAutoReplaceText                   updatedSkillCostText;
    [SerializeField]
    private UiAutoReplaceText                   updatedSkillUseCountText;

    [SerializeField]
    private Transform                           updateSkillCoinRoot;
    [SerializeField]
    private UiAutoReplaceText                   updateSkillNeedCoin;
    [SerializeField]
    private Button                              updateSkillButton;

    [SerializeField]
    private SkillSwitchSelectButton             fromSkillButton;
    [SerializeField]
    private SkillSwitchSelectButton             toSkillButton;


    /// <summary>
    /// The mode and callbacks are kept because OnClickUpdateSkill passes them back into SetUp.
    /// freeUpdateCount is read only when payForUpdate is false.
    /// </summary>
    private bool        payForUpdate;
    private int         freeUpdateCount;
    private Action      onCompleteUpdate;
    private Action      onBack;

    protected override void OnAwake()
    {
        skillSwitchSelectButtonGroup.OnGroupButtonClickedEvent += UpdateSelectSkillDataInfo;
        base.OnAwake();
    }

    /// <summary>
    /// updateCount defaults to -1. Free mode enables the button while the count is not 0, and each
    /// upgrade subtracts one, so -1 becomes -2 and so on and never reaches 0; this allows unlimited
    /// free upgrades.
    /// </summary>
    public void SetUp(bool payForUpdate, int updateCount = -1, Action onCompleteUpdate = null, Action onBack = null)
    {
        var updatableSkills = GameDataManager.I.Player.IngameData.CharaData.HoldSkillDatas.Where(t => t.NextLevelSkillId > 0).ToList();

        this.freeUpdateCount = updateCount;
        this.payForUpdate = payForUpdate;
        this.onCompleteUpdate = onCompleteUpdate;
        this.onBack = onBack;

        // When nothing can be upgraded, the empty-state panel replaces the list and the upgrade
        // button is hidden.
        if ( updatableSkills.Count == 0)
        {
            normalSkillToUpdateRoot.gameObject.SetActiveCheck(false);
            emptySkillToUpdateRoot.gameObject.SetActiveCheck(true);
            updateSkillButton.gameObject.SetActiveCheck(false);
        }
        else
        {
            normalSkillToUpdateRoot.gameObject.SetActiveCheck(true);
            emptySkillToUpdateRoot.gameObject.SetActiveCheck(false);

            skillSwitchSelectButtonGroup.SetUp(updatableSkills.ToArray(), false, 0, true);
        }

        // The coin cost area is shown only in paid mode.
        updateSkillCoinRoot.gameObject.SetActiveCheck(payForUpdate);
    }

    private void UpdateSelectSkillDataInfo(SkillData skill)
    {
        GameDataManager.I.TryGetPlayerSkill(skill.NextLevelSkillId, out var nextSkill);
        // The left texts show the selected skill and the right texts show the skill it turns into.
        // A use count of -1 is shown as ∞.
        baseSkillNameText.ChangeTextByKey(skill.SkillName);
        baseSkillDescriptionText.ChangeTextByKey(skill.SKillDescription, skill.BaseDamage);
        baseSkillRangeText.ChangeTextByKey((skill.Range == SkillRange.One) ? MessageType.Battle_Skill_Rang_One : MessageType.Battle_Skill_Rang_All);
        baseSkillCostText.text = skill.NeedCost.ToString();
        baseSkillUseCountText.text = (skill.UseCount == -1) ? "∞" : skill.UseCount.ToString();


        updatedSkillNameText.ChangeTextByKey(nextSkill.SkillName);
        updatedSkillDescriptionText.ChangeTextByKey(nextSkill.SKillDescription, nextSkill.BaseDamage);
        updatedSkillRange.ChangeTextByKey((nextSkill.Range == SkillRange.One) ? MessageType.Battle_Skill_Rang_One : MessageType.Battle_Skill_Rang_All);
        updatedSkillCostText.text = nextSkill.NeedCost.ToString();
        updatedSkillUseCountText.text = (nextSkill.UseCount == -1) ? "∞" : nextSkill.UseCount.ToString();

        fromSkillButton.SetUp(skill, true, false);
        toSkillButton.SetUp(nextSkill, true, false);

        // Paid mode shows NextLevelPrice, in red when the balance is short, and disables the
        // button in that case. Free mode disables it once the free count is exactly 0.
        if (payForUpdate)
        {
            updateSkillNeedCoin.text = skill.NextLevelPrice.ToString();
            bool enoughCoin = GameDataManager.I.Player.Coin >= skill.NextLevelPrice;
            updateSkillNeedCoin.color = (enoughCoin) ? Color.white : Color.red;

            updateSkillButton.interactable = enoughCoin;
        }
        else
        {
            updateSkillButton.interactable = freeUpdateCount != 0;
        }
    }

    public void OnClickUpdateSkill()
    {
        var skill = skillSwitchSelectButtonGroup.CurrentSelectedSkillData;
        if( skill == null)
        {
            return;
        }
        if (payForUpdate)
        {
            // The price is checked again here rather than relying on the button state.
            if( skill.NextLevelPrice > GameDataManager.I.Player.Coin)
            {
                return;
            }

            GameDataManager.I.Player.UseCoin(skill.NextLevelPrice);
            UiEventNotificationCenter.I.Dispatch("PlayerCoinChangedEvent");
            // The new skill is learned into the slot the old skill occupies, found by the old
            // skill's ID.
            var slotFormId = GameDataManager.I.Player.IngameData.CharaData.GetSkillSlotFormID(skill.ID);
            GameDataManager.I.Player.IngameData.CharaData.LearnNewSkill(skill.NextLevelSkillId, slotFormId);

            // In paid mode the completion callback runs after every upgrade, and the dialog stays
            // open.
            onCompleteUpdate?.InvokeIfNotNull();
        }
        else
        {
            // Example: SetUp with 2 allows one upgrade, which leaves 1 and rebuilds the list. A
            // second upgrade leaves 0, runs the completion callback and closes without rebuilding.
            freeUpdateCount -= 1;
            var slotFormId = GameDataManager.I.Player.IngameData.CharaData.GetSkillSlotFormID(skill.ID);
            GameDataManager.I.Player.IngameData.CharaData.LearnNewSkill(skill.NextLevelSkillId, slotFormId);

            if (freeUpdateCount == 0)
            {
                onCompleteUpdate?.InvokeIfNotNull();
                Close();
                return;
            }
        }

        // Rebuilding refreshes the list from the held skills, which now include the upgraded one.
        SetUp(payForUpdate, freeUpdateCount, onCompleteUpdate, onBack);
    }

    public void OnClickClose()
    {
        // Back runs onBack before closing. The automatic close after the last free upgrade does
        // not call it.
        onBack?.InvokeIfNotNull();
        Close();
    }

    protected override void OnRelease()
    {
    }

    protected override void UpdateTextLanguage(MessageData newMessageData)
    {
    }
}
