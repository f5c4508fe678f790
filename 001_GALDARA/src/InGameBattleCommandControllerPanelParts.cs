/*
 * Drives the player's command panel during their battle turn, entirely through notifications. Turn
 * start loads the cost and unlocks the skill buttons, skill select shows the chosen skill's
 * details, and skill selected remembers that skill. Monster select previews the damage on the
 * given monster, while monster selected spends the cost and locks the buttons. Attack end either
 * ends the turn when the cost reaches zero or unlocks the buttons again. Player death and stage
 * clear hide the panel, and each button reads the live cost through a callback given at setup.
 */
using System;
using System.Collections;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.UI;

public class InGameBattleCommandControllerPanelParts : UiPartsBase
{
    /// <summary>
    /// Serialized button slots. OnSetUp fills them in order from the player's held skills.
    /// </summary>
    [SerializeField]
    private InGameBattleCommandSkillButton[] skillDataButton = new InGameBattleCommandSkillButton[6];

    [SerializeField]
    private Text costText;

    [SerializeField]
    private UiAutoReplaceText titleText;

    [SerializeField] 
    private UiAutoReplaceText descriptionText;

    [SerializeField] 
    private Text needCostText;

    [SerializeField] 
    private Text useCountText;

    [SerializeField] 
    private UiAutoReplaceText skillRangeText;

    [SerializeField] 
    private Transform descriptionRoot;

    /// <summary>
    /// While set, this blocks the end-turn button; SetLock keeps it in step with the buttons' own
    /// lock.
    /// </summary>
    private bool isLocked;
    /// <summary>
    /// Copied from the player controller at turn start. currentPlayerCost then drops as skills are
    /// used and is shown as "current/max" in costText.
    /// </summary>
    private int currentTurnMaxCost;
    private int currentPlayerCost;

    /// <summary>
    /// The skill the player has confirmed that is still waiting for a target, or null when there is
    /// none.
    /// </summary>
    private SkillData currentSelectedSkill;

    /// <summary>
    /// Set at each turn start from the notification. It is used for the damage preview and the
    /// free-use state.
    /// </summary>
    private PlayerController playerController;

    /// <summary>
    /// Maps each notification key to its handler; both player death and stage clear lead to
    /// HidePanel.
    /// </summary>
    protected override UiEventData[] partsCustomEventDatas => new[]
    {
        new UiEventData()
        {
            eventKey = InGameNotificationEventKey.OnMyTurnStartInitializeEventKey,
            targetMethod = OnMyTurnStartInitialize
        },
        new UiEventData()
        {
            eventKey = InGameNotificationEventKey.OnMyTurnSkillSelectEventKey,
            targetMethod = OnSkillSelect
        },
        new UiEventData()
        {
            eventKey = InGameNotificationEventKey.OnMyTurnSkillSelectedEventKey,
            targetMethod = OnSkillSelected
        },
        new UiEventData()
        {
            eventKey = InGameNotificationEventKey.OnMyTurnMonsterSelectEventKey,
            targetMethod = OnMonsterSelect
        },
        new UiEventData()
        {
            eventKey = InGameNotificationEventKey.OnMyTurnMonsterSelectedEventKey,
            targetMethod = OnMonsterSelected
        },
        new UiEventData()
        {
            eventKey = InGameNotificationEventKey.OnMyTurnSkillAttackEndEventKey,
            targetMethod = OnAttacked
        },
        new UiEventData()
        {
            eventKey = InGameNotificationEventKey.OnPlayerDieEventKey,
            targetMethod = HidePanel
        },
        new UiEventData()
        {
            eventKey = InGameNotificationEventKey.OnStageClearEventKey,
            targetMethod = HidePanel
        },
    };
    
    /// <summary>
    /// Expects the player controller as the first argument, and does nothing if the notification or
    /// its arguments are missing.
    /// </summary>
    private void OnMyTurnStartInitialize(UiEventNotification notification)
    {
        if (notification == null
            || notification.args.Length < 1)
            return;

        playerController = notification.args[0] as PlayerController;
        currentTurnMaxCost = playerController.CurrentTurnMaxCost;
        currentPlayerCost = playerController.CurrentTurnCost;
        costText.text = $"{currentPlayerCost}/{currentTurnMaxCost}";
        // Use counts reset each turn before the lock is lifted.
        ResetUseCount();
        
        SetLock(false);
        // Under BlockAttack, only skills with MotionType Attack are blocked. Empty buttons and
        // empty skills are skipped.
        if (playerController.HasBuff(BuffData.BuffType.BlockAttack))
        {
            for (int i = 0; i < skillDataButton.Length; i++)
            {
                if(skillDataButton[i] == null)
                    continue;
                
                if(skillDataButton[i].SkillData == null)
                    continue;
                
                if(skillDataButton[i].SkillData.MotionType == SkillMotionType.Attack)
                    skillDataButton[i].SetBlock();
            }
        }
    }
    
    /// <summary>
    /// Reads the held skills from the player's in-game character data. Each button gets a lambda
    /// that reads the currentPlayerCost field, so it always sees the current cost rather than the
    /// value at setup. With 4 held skills, every slot from index 4 on gets null.
    /// </summary>
    public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData)
    {
        SkillData[] skillDatas = GameDataManager.I.Player.IngameData.CharaData.GetHoldSkillDatas();

        for (int i = 0; i < skillDataButton.Length; i++)
        {
            if (i < skillDatas.Length)
            {
                skillDataButton[i].SetSkill(skillDatas[i],()=>currentPlayerCost);
            }
            else
            {
                skillDataButton[i].SetSkill(null,()=>currentPlayerCost);
            }
        }
        
        // The description area starts hidden until a skill is selected.
        ClearSelect();
        
        yield break;
    }

    private void ClearSelect()
    {
        descriptionRoot.gameObject.SetActiveCheck(false);
    }
    
    /// <summary>
    /// The arguments are the selected skill and its usable count as an int; a count of -1 is shown
    /// as the infinity sign.
    /// </summary>
    private void OnSkillSelect(UiEventNotification notification)
    {
        if (notification == null 
            || notification.args == null 
            || notification.args.Length < 2)
            return;

        var selectedSkillData = notification.args[0] as SkillData;
        var usableCount = (int)notification.args[1];
        
        if (selectedSkillData == null)
            return;

        // Choosing a skill while another is still waiting for a target dispatches the
        // target-select cancel and drops the pending skill.
        if (currentSelectedSkill != null)
        {
            UiEventNotificationCenter.I.Dispatch(InGameNotificationEventKey.OnMyTurnMonsterSelectCancelEventKey);
            currentSelectedSkill = null;
        }
        
        // Every button is told which skill was clicked.
        for (int i = 0; i < skillDataButton.Length; i++)
        {
            skillDataButton[i].OnClicked(selectedSkillData);
        }
        
        descriptionRoot.gameObject.SetActiveCheck(true);
        
        titleText.ChangeTextByKey(selectedSkillData.SkillName);
        // The description shows the skill's base damage until a target is chosen; OnMonsterSelect
        // then replaces it with the computed damage.
        descriptionText.ChangeTextByKey(selectedSkillData.SKillDescription,selectedSkillData.BaseDamage);
        // Any range other than One is shown with the all-targets message.
        skillRangeText.ChangeTextByKey(selectedSkillData.Range == SkillRange.One ? MessageType.Battle_Skill_Rang_One : MessageType.Battle_Skill_Rang_All);
        needCostText.text = selectedSkillData.NeedCost.ToString();

        useCountText.text = usableCount == -1 ? "∞" : usableCount.ToString();
    }

    private void OnSkillSelected(UiEventNotification notification)
    {
        if (notification == null 
            || notification.args == null 
            || notification.args.Length < 1)
            return;

        currentSelectedSkill = notification.args[0] as SkillData;
    }
    
    /// <summary>
    /// The damage preview runs only while a confirmed skill is waiting for a target.
    /// </summary>
    private void OnMonsterSelect(UiEventNotification notification)
    {
        if (notification == null 
            || notification.args == null 
            || notification.args.Length < 1)
            return;

        if (currentSelectedSkill == null)
            return;
        
        var selectedMonsterController = notification.args[0] as MonsterController;

        if (selectedMonsterController != null)
        {            
            // The player's total damage for the skill is passed through the monster's result
            // calculation and shown in red inside the description.
            descriptionText.ChangeTextByKey(currentSelectedSkill.SKillDescription,
                $"<color=#FF0000>{selectedMonsterController.GetResultDamageValue(playerController.GetTotalDamage(currentSelectedSkill))}</color>");
        }
    }

    /// <summary>
    /// Commits the pending skill to a target: it spends the skill's cost, records the use on every
    /// button and locks the panel.
    /// </summary>
    private void OnMonsterSelected(UiEventNotification notification)
    {
        if(currentSelectedSkill == null)
            Debug.LogError("Not  set Skill");
        
        if (notification == null 
            || notification.args == null 
            || notification.args.Length < 1)
            return;
        
        // For example, a cost of 5/5 and a skill needing 2 leaves 3, shown as "3/5".
        currentPlayerCost -= currentSelectedSkill.NeedCost;
        costText.text = $"{currentPlayerCost}/{currentTurnMaxCost}";
        // Each button gets the used skill and whether the player is in the free-use state.
        for (int i = 0; i < skillDataButton.Length; i++)
        {
            skillDataButton[i].UseSkill(currentSelectedSkill,playerController.IsFreeSkillUseCountState);
        }

        // The buttons stay locked while the attack runs; OnAttacked unlocks them.
        SetLock(true);
        
        // Cleared so that a later monster select does not preview with this skill.
        currentSelectedSkill = null;
    }

    /// <summary>
    /// The turn ends on its own only when the cost is exactly 0; any other value unlocks the
    /// buttons for another choice.
    /// </summary>
    private void OnAttacked(UiEventNotification notification)
    {
        if (currentPlayerCost == 0)
        {
            UiEventNotificationCenter.I.Dispatch(InGameNotificationEventKey.OnMyTurnEndEventKey);
        }
        else
        {
            SetLock(false);
        }
    }

    /// <summary>
    /// Ignored while the panel is locked, so the turn cannot be ended while an attack is running.
    /// </summary>
    public void OnClickEndTurnButton()
    {
        if (isLocked)
            return;
        
        if (GameSoundManager.IsValid)
            GameSoundManager.I.PlaySE(GameSetting.Sound.Audio_ID.ButtonClickYes);
        
        UiEventNotificationCenter.I.Dispatch(InGameNotificationEventKey.OnMyTurnEndEventKey);
    }
    
    protected override void UpdateTextLanguage(MessageData newMessageData)
    {
    }

    /// <summary>
    /// Locks or unlocks every button and the panel flag together.
    /// </summary>
    private void SetLock(bool isLock)
    {
        for (int i = 0; i < skillDataButton.Length; i++)
        {
            skillDataButton[i].SetLock(isLock);
        }

        isLocked = isLock;
    }

    private void ResetUseCount()
    {
        for (int i = 0; i < skillDataButton.Length; i++)
        {
            skillDataButton[i].ResetUsedCount();
        }
    }

    private void HidePanel(UiEventNotification notification)
    {
        gameObject.SetActiveCheck(false);
    }
}
