/*
 * SetUp keeps the item and the callback for later clicks and fills or blanks the icon and texts;
 * OnClickItem hands the stored item back to that callback.
 */
using System;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One item of a list with its name and price; a null item leaves an empty, unclickable slot.
/// </summary>
public class ItemDisplayUnit : MonoBehaviour
{
    [SerializeField] private Image iconImage;
    [SerializeField] private UiAutoReplaceText itemNameText;
    [SerializeField] private UiAutoReplaceText priceText;
    [SerializeField] private Button itemButton;

    private ItemData item;
    private Action<ItemData> onClick;

    public void SetUp(ItemData item, bool interactable, Action<ItemData> onClick = null)
    {
        this.item = item;
        this.onClick = onClick;

        if (item != null)
        {
            iconImage.sprite = item.Icon;
            // The name goes through the text component as a message key, while the price is
            // written as raw text.
            itemNameText.ChangeTextByKey(item.Name);
            priceText.text = item.CurrentPrice.ToString();
        }
        else
        {
            iconImage.sprite = null;
            itemNameText.text = string.Empty;
            priceText.text = string.Empty;
        }
        itemButton.interactable = item != null && interactable;
    }

    public void OnClickItem()
    {
        // Also covers calls made directly rather than through the button, so a blank or disabled
        // slot never reports its item.
        if (!itemButton.interactable)
        {
            return;
        }

        onClick?.InvokeIfNotNull(item);
    }
}
