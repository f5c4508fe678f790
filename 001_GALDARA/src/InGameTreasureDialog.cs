/*
 * Grants treasure when the dialog is set up. It gives one normal item, or two when the character
 * holds an item with the DoubleTreasure effect, adds them to the character at once, and shows a
 * button with the icon for each. When no items come back, both buttons hide and the empty panel
 * shows. Clicking an item button only passes that item to the stored callback. OnClickOver marks
 * the stage cleared and reloads the scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.UI;

public class InGameTreasureDialog : DialogBase
{
    [SerializeField]
    private Button item1Button;
    [SerializeField]
    private Button item2Button;
    [SerializeField]
    private Image item1Icon;
    [SerializeField]
    private Image item2Icon;

    [SerializeField]
    private Transform nonItemRoot;

    private ItemData getItem1;
    private ItemData getItem2;

    private Action<ItemData> onClickGetItem;

    public void SetUp(Action<ItemData> onClickGetItem)
    {
        // The held items are copied into a new list, and its array is passed to GetNormalItemDatas
        // along with the count.
        var holdItems = new List<int>(16);
        holdItems.AddRange(GameDataManager.I.Player.IngameData.CharaData.HoldItems);
        int getCount = 1;
        if( GameDataManager.I.Player.IngameData.CharaData.HasTargetEffectItem(ItemEffectTarget.DoubleTreasure))
        {
            getCount = 2;
        }
        var itemDatas = GameDataManager.I.GetNormalItemDatas(getCount, holdItems.ToArray());
        if ( itemDatas != null && itemDatas.Length > 0)
        {
            this.getItem1 = itemDatas[0];
            item1Button.gameObject.SetActiveCheck(true);
            item1Icon.sprite = this.getItem1.Icon;
            // Items are granted here during setup, before the player clicks anything.
            GameDataManager.I.Player.IngameData.CharaData.GetItem(this.getItem1.ID);

            if ( itemDatas.Length > 1)
            {
                this.getItem2 = itemDatas[1];
                item2Button.gameObject.SetActiveCheck(true);
                item2Icon.sprite = this.getItem2.Icon;
                GameDataManager.I.Player.IngameData.CharaData.GetItem(this.getItem2.ID);
            }
            else
            {
                item2Button.gameObject.SetActiveCheck(false);
            }


            nonItemRoot.gameObject.SetActiveCheck(false);
        }
        else
        {
            item1Button.gameObject.SetActiveCheck(false);
            item2Button.gameObject.SetActiveCheck(false);
            nonItemRoot.gameObject.SetActiveCheck(true);
        }

        this.onClickGetItem = onClickGetItem;

        // PlayerItemChangedEvent is sent after the grant so item displays can refresh.
        UiEventNotificationCenter.I.Dispatch("PlayerItemChangedEvent");
    }

    protected override void OnRelease()
    {
    }

    protected override void UpdateTextLanguage(MessageData newMessageData)
    {
    }

    public void OnClickGetItem()
    {
        onClickGetItem.InvokeIfNotNull(getItem1);
    }

    public void OnClickGetItem2()
    {
        onClickGetItem.InvokeIfNotNull(getItem2);
    }

    public void OnClickOver()
    {
        //  Playerのクリア情報を更新したい
        GameDataManager.I.Player.IngameData.CurrentStageIsCleared = true;
        

        // The stage is marked cleared before reloading, and the scene manager maps a cleared stage
        // to Main rather than to the Treasure layout.
        GameMainSceneBase.I.ReloadAll();
    }

}
