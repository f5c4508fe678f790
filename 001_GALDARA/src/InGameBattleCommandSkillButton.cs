using System;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One skill button of the battle command panel. The first click shows the skill in the panel, a
/// click on the shown skill uses it. It cannot be used while locked, blocked, too costly or used up.
/// </summary>
public class InGameBattleCommandSkillButton : MonoBehaviour
{
    [SerializeField]
    private Button button;

    [SerializeField]
    private Image skillIcon;

    [SerializeField]
    private UiAutoReplaceText skillNameText;

    [SerializeField]
    private Text costText;

    [SerializeField]
    private Text useCountText;

    [SerializeField]
    private GameObject selectedMark;

    public SkillData SkillData { get; private set; }

    private Func<int> currentCost;
    private int usedCount;
    private bool isLocked;
    private bool isBlocked;
    private bool isSelected;

    /// <summary>
    /// -1 when the skill has no use limit; items that add uses raise every limited skill.
    /// </summary>
    private int UsableCount => SkillData.UseCount == -1 ? -1
        : SkillData.UseCount + GameDataManager.I.Player.IngameData.CharaData.SkillUseCountPlus - usedCount;

    private bool CanUse => SkillData != null && !isLocked && !isBlocked
        && SkillData.NeedCost <= currentCost() && UsableCount != 0;

    public void SetSkill(SkillData skill, Func<int> currentCost)
    {
        SkillData = skill;
        this.currentCost = currentCost;
        usedCount = 0;
        skillIcon.sprite = skill != null ? skill.IconSprite : null;
        skillNameText.ChangeTextByKey(skill != null ? skill.SkillName : MessageType.Battle_Skill_Empty);
        costText.text = skill != null ? skill.NeedCost.ToString() : string.Empty;
        UpdateDisplay();
    }

    public void OnClick()
    {
        if (!CanUse)
            return;

        if (!isSelected)
        {
            UiEventNotificationCenter.I.Dispatch(InGameNotificationEventKey.OnMyTurnSkillSelectEventKey, new object[] { SkillData, UsableCount });
            return;
        }

        UiEventNotificationCenter.I.Dispatch(InGameNotificationEventKey.OnMyTurnSkillSelectedEventKey, new object[] { SkillData });
    }

    /// <summary>
    /// Every button hears which skill was clicked; only the one holding it is shown selected.
    /// </summary>
    public void OnClicked(SkillData selectedSkill)
    {
        isSelected = SkillData != null && SkillData == selectedSkill;
        UpdateDisplay();
    }

    /// <summary>
    /// Counts a use on the button holding the skill, unless the use is free.
    /// </summary>
    public void UseSkill(SkillData skill, bool isFree)
    {
        if (SkillData == null || SkillData != skill || isFree)
            return;

        usedCount++;
        UpdateDisplay();
    }

    /// <summary>
    /// Locking also clears the selection, so a used skill needs to be chosen again.
    /// </summary>
    public void SetLock(bool isLock)
    {
        isLocked = isLock;
        if (isLock)
            isSelected = false;
        UpdateDisplay();
    }

    /// <summary>
    /// Blocked for the rest of the turn; ResetUsedCount lifts it at the next turn start.
    /// </summary>
    public void SetBlock()
    {
        isBlocked = true;
        UpdateDisplay();
    }

    public void ResetUsedCount()
    {
        usedCount = 0;
        isBlocked = false;
        UpdateDisplay();
    }

    private void UpdateDisplay()
    {
        useCountText.text = SkillData == null ? string.Empty : UsableCount == -1 ? "∞" : UsableCount.ToString();
        selectedMark.SetActiveCheck(isSelected);
        button.interactable = CanUse;
    }
}
