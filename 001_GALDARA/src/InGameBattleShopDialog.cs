/*
 * Runs the shop at a shop stage. It rolls the skills and items on sale once per stage and stores
 * them as a ShopStage on the current stage. It rebuilds the skill buttons and item units from that
 * stored stage whenever the dialog opens or a purchase completes. Buying a skill normally goes
 * through a Yes/No confirmation that spends coins and learns the skill; when the character cannot
 * take another skill, the exchange callback handles it instead. After each sale the sold entry is
 * dropped and a new ShopStage replaces the stored one. SetUp must run before OnOpen, because the
 * display casts the stored stage to ShopStage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.UI;

public class InGameBattleShopDialog : DialogBase
{
    [SerializeField]
    private SkillSwitchSelectButtonGroup                skillButtonGroup;
    [SerializeField]
    private Transform                                   itemGroupRoot;
    [SerializeField]
    private ItemDisplayUnit                             itemSellUnitPrefab;
    [SerializeField]
    private Button                                      skillUpdateButton;
    [SerializeField]
    private UiAutoReplaceText                           skillUpdateText;

    /// <summary>
    /// These callbacks are stored by SetUp. The exchange and item-buy callbacks each receive a
    /// completion action that removes the bought entry from the stock.
    /// </summary>
    private Action<SkillData, Action> openExchangeDialog;
    private Action<ItemData, Action> openItemBuyDialog;
    private Action onClickUpdateSkill;


    /// <summary>
    /// Sets the stock size for each rarity: 4 common, 1 uncommon and 1 rare skill, and one item of
    /// each rarity, for 6 skills and 3 items requested in total.
    /// </summary>
    private const int SHOP_SELL_COMMON_SKILL_COUNT = 4;
    private const int SHOP_SELL_UNCOMMMON_SKILL_COUNT = 1;
    private const int SHOP_SELL_RARE_SKILL_COUNT = 1;

    private const int SHOP_SELL_COMMON_ITEM_COUNT = 1;
    private const int SHOP_SELL_UNCOMMON_ITEM_COUNT = 1;
    private const int SHOP_SELL_RARE_ITEM_COUNT = 1;


    protected override void OnAwake()
    {
        // A click on any skill button in the group reaches OnClickBuySkillButton with that
        // button's skill.
        skillButtonGroup.OnGroupButtonClickedEvent += OnClickBuySkillButton;

        base.OnAwake();
    }

    public void SetUp(Action<SkillData, Action> onClickBuyTargetSkillAction, Action<ItemData, Action> openItemBuyDialog, Action onClickUpdateSkill)
    {
        this.openExchangeDialog = onClickBuyTargetSkillAction;
        this.openItemBuyDialog = openItemBuyDialog;
        this.onClickUpdateSkill = onClickUpdateSkill;

        // Stock is rolled only while the current stage has no Stage object, so reopening the same
        // shop keeps the same goods rather than rerolling.
        if( GameDataManager.I.Player.IngameData.CurrentStage.Stage == null)
        {
            // The skills and items the character already holds are passed to each random pick.
            var holdSkills = GameDataManager.I.Player.IngameData.CharaData.HoldAllSkills;
            var randCommonSkill = GameDataManager.I.GetRandomPlayerSkillDatas(SkillRarity.Common, SHOP_SELL_COMMON_SKILL_COUNT, holdSkills);
            var randUncommonSkill = GameDataManager.I.GetRandomPlayerSkillDatas(SkillRarity.Uncommon, SHOP_SELL_UNCOMMMON_SKILL_COUNT, holdSkills);
            var randRareSkill = GameDataManager.I.GetRandomPlayerSkillDatas(SkillRarity.Rare, SHOP_SELL_RARE_SKILL_COUNT, holdSkills);

            // The lists are joined in the order common, uncommon, rare, which is the order the
            // stored arrays keep.
            var allSelectSkill = new List<SkillData>();
            allSelectSkill.AddRange(randCommonSkill);
            allSelectSkill.AddRange(randUncommonSkill);
            allSelectSkill.AddRange(randRareSkill);


            var holdItems = GameDataManager.I.Player.IngameData.CharaData.HoldItems;
            var randCommonItem = GameDataManager.I.GetRandomItemDatas(ItemRarity.Common, SHOP_SELL_COMMON_ITEM_COUNT, holdItems);
            var randUncommonItem = GameDataManager.I.GetRandomItemDatas(ItemRarity.Uncommon, SHOP_SELL_UNCOMMON_ITEM_COUNT, holdItems);
            var randRareItem = GameDataManager.I.GetRandomItemDatas(ItemRarity.Rare, SHOP_SELL_RARE_ITEM_COUNT, holdItems);

            var allSelectItem = new List<ItemData>();
            allSelectItem.AddRange(randCommonItem);
            allSelectItem.AddRange(randUncommonItem);
            allSelectItem.AddRange(randRareItem);


            GameDataManager.I.Player.IngameData.CurrentStage.Stage = new ShopStage() { SellSkillDatas = allSelectSkill.ToArray(), SellItemDatas = allSelectItem.ToArray() };
        }
    }

    public void SetSkillSelled(SkillData selledSkillData)
    {
        // The sold skill is found by ID. If it is not in stock, or no button holds that SkillData,
        // nothing changes.
        var list = (GameDataManager.I.Player.IngameData.CurrentStage.Stage as ShopStage).SellSkillDatas.ToList();
        int find = list.FindIndex(t => t.ID == selledSkillData.ID);
        if (find < 0 || find >= list.Count)
        {
            return;
        }
        var targetSkill = list[find];
        var foundButton = skillButtonGroup.Buttons.Where(t => t.Skill == targetSkill);
        if (foundButton == null || foundButton.Count() == 0)
        {
            return;
        }
        // The matching button is disabled before the entry leaves the stock.
        foundButton.First().skillButton.interactable = false;

        list.RemoveAt(find);

        // A new ShopStage is stored with the shortened skill array and the existing item array.
        GameDataManager.I.Player.IngameData.CurrentStage.Stage =
            new ShopStage() { SellSkillDatas = list.ToArray(), SellItemDatas = (GameDataManager.I.Player.IngameData.CurrentStage.Stage as ShopStage).SellItemDatas };
    }

    public void SetItemSelled(ItemData selledItemData)
    {
        // Removes the item by ID and replaces the stage the same way as SetSkillSelled, without
        // touching any button.
        var list = (GameDataManager.I.Player.IngameData.CurrentStage.Stage as ShopStage).SellItemDatas.ToList();
        list.RemoveAt(list.FindIndex(t => t.ID == selledItemData.ID));


        //  販売済みアイテムリストの再登録
        GameDataManager.I.Player.IngameData.CurrentStage.Stage =
            new ShopStage() { SellItemDatas = list.ToArray(), SellSkillDatas = (GameDataManager.I.Player.IngameData.CurrentStage.Stage as ShopStage).SellSkillDatas };
    }

    protected override void OnOpen()
    {
        base.OnOpen();

        // The display is rebuilt from the stored ShopStage every time the dialog opens.
        UpdateDialogDisplay();
    }

    private void UpdateDialogDisplay()
    {
        //  スキルボタンのsetUp
        skillButtonGroup.SetUp((GameDataManager.I.Player.IngameData.CurrentStage.Stage as ShopStage).SellSkillDatas, false, -1, false);

        // Existing item units under the root are reused by index, and extra ones are created from
        // the prefab. Units past the item count are set up with null. Example: 2 units and 3 items
        // give 3 passes, and the third pass creates a unit; 3 units and 1 item leave the last two
        // units empty.
        ItemDisplayUnit[] itemUnits = itemGroupRoot.GetComponentsInChildren<ItemDisplayUnit>();
        var itemList = (GameDataManager.I.Player.IngameData.CurrentStage.Stage as ShopStage).SellItemDatas;
        for( int i = 0; i < Math.Max( itemUnits.Length, itemList.Length); i++)
        {
            ItemDisplayUnit unit = null;
            if( i < itemUnits.Length)
            {
                unit = itemUnits[i];
            }
            else
            {
                unit = GameObject.Instantiate(itemSellUnitPrefab.gameObject, itemGroupRoot).GetComponent<ItemDisplayUnit>();
            }

            if( i < itemList.Length)
            {
                // Picking an item opens the buy callback, with a completion that removes that item
                // from the stock.
                unit.SetUp(itemList[i], true, (item) => {
                    openItemBuyDialog?.InvokeIfNotNull(item, () => SetItemSelled(item));
                });
            }
            else
            {
                unit.SetUp(null, false);
            }
        }

        // The upgrade button is enabled when any held skill has a NextLevelSkillId above 0.
        var holdSkill = GameDataManager.I.Player.IngameData.CharaData.GetHoldSkillDatas().Find(t => t.NextLevelSkillId > 0);
        skillUpdateButton.interactable = holdSkill != null ;

        // A balance below 100 coins tints the upgrade text red.
        if( GameDataManager.I.Player.Coin < 100)
        {
            skillUpdateText.color = Color.red;
        }
    }

    public void OnClickBuySkillButton(SkillData skill)
    {
        // Clicks on skills the player cannot afford are ignored.
        if( GameDataManager.I.Player.Coin < skill.CurrentPrice)
        {
            return;
        }

        // When no new skill can be taken, the exchange callback takes over. On completion it marks
        // the skill sold and redraws the dialog.
        if(GameDataManager.I.Player.IngameData.CharaData.SkillCanGetSkill == false)
        {
            openExchangeDialog(skill, () => { SetSkillSelled(skill); UpdateDialogDisplay(); });
            return;
        }



        GameUiManager.I.OpenCommonDialog(MessageType.None, MessageType.OutGameShopConfirm, UiCommonDialog.ButtonType.YesAndNo, null,
            ( res) =>
            {
                // Declining leaves coins and stock as they were. Accepting spends the price,
                // announces the coin change, learns the skill into the empty slot position, then
                // removes it from the stock and redraws.
                if( res == false)
                {
                    return;
                }
                GameDataManager.I.Player.UseCoin(skill.CurrentPrice);
                UiEventNotificationCenter.I.Dispatch("PlayerCoinChangedEvent");

                GameDataManager.I.Player.IngameData.CharaData.LearnNewSkill(skill.ID, GameDataManager.I.Player.IngameData.CharaData.GetEmptySlotPosition());

                SetSkillSelled(skill);
                UpdateDialogDisplay();
            }
            );
    }

    public void OnClickUpdateSkillButton()
    {
        onClickUpdateSkill();
    }

    public void OnClickClose()
    {
        // Closing also dispatches ShowTalkMenuEvent.
        Close();
        UiEventNotificationCenter.I.Dispatch("ShowTalkMenuEvent");
    }

    protected override void OnRelease()
    {
    }

    protected override void UpdateTextLanguage(MessageData newMessageData)
    {
    }
}
