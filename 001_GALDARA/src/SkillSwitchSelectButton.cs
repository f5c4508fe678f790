/*
 * One selectable skill slot. SetUp fills the name, description, icon and optional price from a
 * skill, or blanks the slot for null, then resets the selection and calls the OnSetUp hook for
 * subclasses. A click marks the slot selected and passes its skill to the listener given to
 * SetSkillButtonClickListener. OnButtonGroupClicked clears the selection when a different skill
 * was clicked, so a group keeps a single selected slot. Selection is shown by swapping the
 * button's sprite.
 */
using System;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.UI;

public class SkillSwitchSelectButton : MonoBehaviour
{
    [SerializeField]
    protected Image skillIconImage;

    [SerializeField]
    protected UiAutoReplaceText skillNameText;

    [SerializeField]
    protected UiAutoReplaceText skillDesText;

    [SerializeField]
    public Button skillButton;
    
    [SerializeField] 
    protected Sprite seletedSprite;

    [SerializeField] 
    protected Sprite noSeletedSprite;

    [SerializeField] 
    protected UiAutoReplaceText skillPriceText;

    protected bool isSelected = false;
    
    private Action<SkillData> onClickedCallBack;
    
    public SkillData Skill { get; private set; }
    
    /// <summary>
    /// showEmpty keeps an empty slot visible; canSelect matters only when a price is shown and the
    /// player cannot afford it.
    /// </summary>
    public void SetUp(SkillData skillData,bool showEmpty,bool canSelect)
    {
        if (skillData == null)
        {
            skillNameText?.ChangeTextByKey(MessageType.None);
            if (skillNameText)
                skillNameText.text = string.Empty;
            
            skillDesText?.ChangeTextByKey(MessageType.None);
            if (skillDesText)
                skillDesText.text = string.Empty;

            skillIconImage.sprite = null;
            skillIconImage?.SetEnableCheck(false);
            
            if (skillPriceText)
                skillPriceText.text = string.Empty;
            
            if(skillButton)
                skillButton.interactable = false;
            
            // An empty slot is hidden unless showEmpty is set, and its button is disabled either
            // way.
            if(!showEmpty)
                gameObject.SetActiveCheck(false);
        }
        else
        {
            gameObject.SetActiveCheck(true);
            
            if(skillButton)
                skillButton.interactable = true;

            skillNameText?.ChangeTextByKey(skillData.SkillName);
            
            skillDesText?.ChangeTextByKey(skillData.SKillDescription,skillData.BaseDamage);
            
            skillIconImage.sprite = skillData.IconSprite;
            skillIconImage?.SetEnableCheck(true);
            
            // Only slots with a price text show a price. An affordable price turns white and
            // enables the button; otherwise the price turns red and the button follows canSelect.
            // For example, a price of 50 with 30 coins shows a red 50.
            if (skillPriceText)
            {
                skillPriceText.text = skillData.CurrentPrice.ToString();
                var ownCost = GameDataManager.I.Player.Coin >= skillData.CurrentPrice;
                if (ownCost)
                {
                    skillPriceText.color = Color.white;
                    if (skillButton)
                        skillButton.interactable = true;
                }
                else
                {
                    skillPriceText.color = Color.red;
                    if(skillButton)
                        skillButton.interactable = canSelect;
                }
            }
        }
        
        // The selection is reset before Skill is stored, and the hook runs last so subclasses see
        // the new Skill.
        ClearSelect();
        Skill = skillData;
        OnSetUp();
    }

    public virtual void OnSetUp(){}

    public void SetSkillButtonClickListener(Action<SkillData> onClickedCallBack)
    {
        this.onClickedCallBack = onClickedCallBack;
    }

    /// <summary>
    /// Skills are compared by ID, so a click on this slot's own skill leaves it selected.
    /// </summary>
    public void OnButtonGroupClicked(SkillData clickedSkillData)
    {
        if(Skill == null)
            return;
        
        if (clickedSkillData.ID != Skill.ID)
            ClearSelect();
    }
    
    public void OnClick()
    {
        if (Skill == null)
            return;

        if (GameSoundManager.IsValid)
            GameSoundManager.I.PlaySE(GameSetting.Sound.Audio_ID.ButtonClickYes);
        
        // Clicking an already selected slot does not select it again, but the callback still
        // fires.
        if(!isSelected)
            SetSelect();

        onClickedCallBack?.InvokeIfNotNull(Skill);
    }
    
    protected virtual void SetSelect()
    {
        isSelected = true;
        if (seletedSprite)
            skillButton.image.sprite = seletedSprite;
    }

    protected virtual void ClearSelect()
    {
        isSelected = false;
        if (noSeletedSprite)
            skillButton.image.sprite = noSeletedSprite;
    }

    public void UpdateTextLanguage(MessageData newMessageData)
    {
  
    }
}
