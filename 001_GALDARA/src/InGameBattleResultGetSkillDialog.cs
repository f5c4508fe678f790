/*
 * Offers up to three skill drops after a battle win. When the stage has no stored drops, SetUp
 * draws them by rarity, excluding held skills and earlier draws. It then saves them on the monster
 * stage so later openings show the same list. Picking a skill enables the get button. That button
 * learns the skill into a free slot and closes, or passes it to the exchange callback when no slot
 * is free.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class InGameBattleResultGetSkillButton : SkillSwitchSelectButton
{
}

// 전투 승리 후 스킬 획득 UI
public class InGameBattleResultGetSkillDialog : DialogBase
{
    [SerializeField] private SkillSwitchSelectButtonGroup skillGroup;
    [SerializeField] private Button getSkillButton;

    //드롭되는 스킬 수
    private const int DropSkillCount = 3;

    private Action<SkillData> onOpenExchangeSkill;

    public void SetUp(MonsterStage monsterStage, Action<SkillData> onOpenExchangeSkill)
    {
        var skillList = new List<SkillData>(DropSkillCount);
        this.onOpenExchangeSkill = onOpenExchangeSkill;

        // Drops are drawn only while the stage has none stored.
        if (monsterStage.Skills == null ||
            monsterStage.Skills.Length == 0)
        {
            var holdSkills = new List<int>(16);
            holdSkills.AddRange(GameDataManager.I.Player.IngameData.CharaData.HoldAllSkills);

            //선택된 스킬이 몇 개가 있든 DropSkillCount개 데이터
            for (int i = skillList.Count; i < DropSkillCount; i++)
            {
                // Each draw picks its own rarity and excludes held skills plus those already
                // drawn, so the drops can't repeat; an empty draw leaves the list shorter than
                // three.
                var skillDatas = GameDataManager.I.GetRandomPlayerSkillDatas(monsterStage.MonsterStageData.ResultData.GetRandomSkillRarity(), 1, holdSkills.ToArray());
                if (skillDatas != null && skillDatas.Length != 0)
                {
                    var randSkill = skillDatas.First();
                    skillList.Add(randSkill);
                    holdSkills.Add(randSkill.ID);
                }
            }
            
            monsterStage.Skills = skillList.ToArray();
            monsterStage.Save();
        }
        else
        {
            skillList = monsterStage.Skills.ToList();
        }

        skillGroup.SetUp(skillList.ToArray(), false, -1, false);
        skillGroup.OnGroupButtonClickedEvent += OnClicked;

        //아무것도 선택 안되있음
        getSkillButton.interactable = false;
    }

    public void OnClicked(SkillData targetSkill)
    {
        //그룹에서 받아온 버튼이 널이랑 다른지 체크해본다.
        getSkillButton.interactable = targetSkill != null;
    }

    /// <summary>
    /// 누르지 않고 닫기
    /// </summary>
    public void OnClickClose()
    {
        Close();
    }

    public void OnClickGetSkillButton()
    {
        // Clicks are ignored unless the dialog is fully open.
        if (CurrentState != UiState.Opened)
        {
            return;
        }

        //소지 스킬이 가득 찬 경우 스킬 교체로
        if (GameDataManager.I.Player.IngameData.CharaData.SkillCanGetSkill)
        {
            GameDataManager.I.Player.IngameData.CharaData.LearnNewSkill(skillGroup.CurrentSelectedSkillData.ID, GameDataManager.I.Player.IngameData.CharaData.GetEmptySlotPosition());
            Close();
        }
        else
        {
            // When slots are full the dialog stays open and the selected skill goes to the
            // exchange callback.
            onOpenExchangeSkill.Invoke(skillGroup.CurrentSelectedSkillData);
        }
    }

    protected override void OnRelease()
    {
    }

    protected override void UpdateTextLanguage(MessageData newMessageData)
    {
    }
}
