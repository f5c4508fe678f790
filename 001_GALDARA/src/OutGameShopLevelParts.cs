/*
 * Shows the building name and level for the building in the setup parameter. The display refreshes
 * on setup, on a language change and on "ShopLevelChangeEvent", which OutGameShopDialog dispatches
 * while updating the background after a level-up.
 */
using DG.Tweening;
using GALDARA.Jalvirio.Core;
using UnityEngine;
/// <summary>
/// 店の情報表示パーツ
/// </summary>
public class OutGameShopLevelParts : UiPartsBase
{
    /// <summary>店レベルテキスト</summary>
    [SerializeField]
    private UiAutoReplaceText shopLevelText;
    /// <summary>店名テキスト</summary>
    [SerializeField]
    private UiAutoReplaceText shopNameText;

    private BuildingType buildingType;

    protected override UiPartsBase.UiEventData[] partsCustomEventDatas
    {
        get
        {
            return new UiPartsBase.UiEventData[]
            {
                new UiPartsBase.UiEventData
                {
                    // OnShopLevelChanged re-reads the level from GameDataManager; it does not use
                    // the notification's contents.
                    eventKey = "ShopLevelChangeEvent",targetMethod = OnShopLevelChanged
                }
            };
        }
    }

    public override System.Collections.IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData)
    {
        if(param is OutgameSceneShopDirection.SetupParam setupParam)
        {
            // When param is not a SetupParam, buildingType keeps its default value and nothing is
            // displayed at setup.
            buildingType = setupParam.SetupBuildingType;
            UpdateShopLevelDisplay();
        }

        yield break;
    }
    /// <summary>
    /// テキスト言語の表示
    /// </summary>
    protected override void UpdateTextLanguage(MessageData newMessageData)
    {
        // A language change re-reads the name from its message key and refreshes the level.
        UpdateShopLevelDisplay();
    }

    /// <summary>
    /// ショップレベルの変更
    /// </summary>
    private void OnShopLevelChanged(UiEventNotification notification)
    {
        UpdateShopLevelDisplay();
    }

    /// <summary>
    /// ショップレベルの表示
    /// </summary>
    protected void UpdateShopLevelDisplay()
    {
        // The name is set only when shopLevelText is assigned; a building type not listed here
        // leaves the name unchanged.
        if (shopLevelText)
        {
            switch (buildingType)
            {
                case BuildingType.RestRoom:
                    shopNameText.ChangeTextByKey(MessageType.RestShop);
                    break;
                case BuildingType.WeaponShop:
                    shopNameText.ChangeTextByKey(MessageType.WeaponShop);
                    break;
                case BuildingType.ArmorShop:
                    shopNameText.ChangeTextByKey(MessageType.ArmorShop);
                    break;
                case BuildingType.ItemShop:
                    shopNameText.ChangeTextByKey(MessageType.ItemShop);
                    break;
                default:
                    break;
            }

        }

        if (shopLevelText)
        {
            // Levels are zero-based internally: level 0 shows "Lv1" and level 2 shows "Lv3", while
            // a maxed building shows "Max".
            if(GameDataManager.I.IsShopLevelMax(buildingType))
            {
                shopLevelText.text = "Max";
            }
            else
            {
                shopLevelText.text = $"Lv{GameDataManager.I.GetShopLevel(buildingType) + 1}";
            }
        }
    }
}
