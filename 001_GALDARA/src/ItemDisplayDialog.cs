using System;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one item. In the shop it also sells it: buying takes the item's CurrentPrice in coins,
/// gives the item and calls back.
/// </summary>
public class ItemDisplayDialog : DialogBase
{
    [SerializeField] private Image iconImage;
    [SerializeField] private UiAutoReplaceText itemNameText;
    [SerializeField] private UiAutoReplaceText itemDescriptionText;
    [SerializeField] private UiAutoReplaceText priceText;
    [SerializeField] private Button buyButton;

    private ItemData item;
    private bool forSell;
    private Action onSell;

    public void SetUp(ItemData item, bool forSell, Action onSell)
    {
        this.item = item;
        this.forSell = forSell;
        this.onSell = onSell;

        iconImage.sprite = item.Icon;
        itemNameText.ChangeTextByKey(item.Name);
        itemDescriptionText.ChangeTextByKey(item.Description);

        if (forSell)
        {
            priceText.text = item.CurrentPrice.ToString();

            bool isActive = GameDataManager.I.Player.Coin >= item.CurrentPrice;
            priceText.color = isActive ? Color.white : Color.red;
            buyButton.interactable = isActive;
        }

        // Without a sale the dialog only shows the item.
        priceText.gameObject.SetActiveCheck(forSell);
        buyButton.gameObject.SetActiveCheck(forSell);
    }

    public void OnClickBuy()
    {
        if (!forSell || GameDataManager.I.Player.Coin < item.CurrentPrice)
        {
            return;
        }

        // The price is read before the item is given, so buying the ShopSell item costs full price.
        GameDataManager.I.Player.UseCoin(item.CurrentPrice);
        UiEventNotificationCenter.I.Dispatch("PlayerCoinChangedEvent");

        GameDataManager.I.Player.IngameData.CharaData.GetItem(item.ID);
        UiEventNotificationCenter.I.Dispatch("PlayerItemChangedEvent");

        onSell?.Invoke();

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
