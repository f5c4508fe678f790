/*
 * Keeps a set of skill buttons working as one choice. Awake registers each button with the group's
 * handler, so it must run before any click. SetUp fills the buttons in order with the given skills
 * and null for leftover slots. A click records the skill, tells every button and raises
 * OnGroupButtonClickedEvent.
 */
using System;
using UnityEngine;

public class SkillSwitchSelectButtonGroup : MonoBehaviour
{
    public SkillSwitchSelectButton[] Buttons
    {
        get { return buttons; }
    }

    [SerializeField]
    private SkillSwitchSelectButton[] buttons;

    public Action<SkillData> OnGroupButtonClickedEvent;

    public SkillData CurrentSelectedSkillData { get; private set; }

    public void Awake()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].SetSkillButtonClickListener(OnGroupButtonClicked);
        }
    }

    public void SetUp(SkillData[] skillDatas,bool showEmpty = true,int defaultIndex = -1,bool canSelect = true)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            if (i < skillDatas.Length)
            {
                buttons[i].SetUp(skillDatas[i],showEmpty,canSelect);
            }
            else
            {
                buttons[i].SetUp(null,showEmpty,canSelect);
            }
        }
        
        // A defaultIndex of 0 or more simulates a click on that button after setup, which also
        // raises the group event; the default of -1 selects nothing.
        if(defaultIndex >= 0)
            buttons[defaultIndex].OnClick();
    }
    
    private void OnGroupButtonClicked(SkillData skillData)
    {
        CurrentSelectedSkillData = skillData;
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].OnButtonGroupClicked(skillData);
        }
        
        // Invoke is called directly, so a subscriber must be attached before any click or default
        // selection.
        OnGroupButtonClickedEvent.Invoke(skillData);
    }
}
