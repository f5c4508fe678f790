/*
 * Shows the result after paying into a shop. With a reward item it shows the item icon and a
 * level-up message; otherwise the reward area is hidden and a payment message names the coins and
 * the shop. Closing runs the callback given to SetUp.
 */
using UnityEngine;
using UnityEngine.UI;
using GALDARA.Jalvirio.Core;
public class OutGameShopResponseDialog : DialogBase
{
    [SerializeField]
    private Transform rewardRoot;

    [SerializeField]
    private Image iconImage;

    [SerializeField]
    private UiAutoReplaceText discriptionText;


    private System.Action onComplete;
    public void SetUp(ItemData itemData,BuildingType type,int useCoinCount,int nextLevel,System.Action onComplete)
    {
        this.onComplete = onComplete;

        // A building type not listed here leaves the shop name empty in the message.
        string shopName = string.Empty;
        switch (type)
        {
            case BuildingType.RestRoom:
                shopName = GameMessageManager.I.GetMessage(MessageType.RestShop);
                break;
            case BuildingType.WeaponShop:
                shopName = GameMessageManager.I.GetMessage(MessageType.WeaponShop);
                break;
            case BuildingType.ArmorShop:
                shopName = GameMessageManager.I.GetMessage(MessageType.ArmorShop);
                break;
            case BuildingType.ItemShop:
                shopName = GameMessageManager.I.GetMessage(MessageType.ItemShop);
                break;
            default:
                break;
        }

        // OutGameShopDialog passes an item only on a level-up whose reward was found, so a
        // level-up without an item falls through to the plain payment text.
        if(itemData != null)
        {
            rewardRoot.gameObject.SetActiveCheck(true);
            iconImage.sprite = itemData.Icon;
            // As in the pay dialog, nextLevel + 1 turns the zero-based level into the displayed
            // one.
            discriptionText.text = GameMessageManager.I.GetMessage(MessageType.OutGameShopPay_Levelup_Response, shopName, nextLevel + 1);
        }
        else
        {
            rewardRoot.gameObject.SetActiveCheck(false);
            discriptionText.text = GameMessageManager.I.GetMessage(MessageType.OutGameShopPay_Response, useCoinCount, shopName);
        }
    }

    public void OnClickClose()
    {
        Close();
        // The callback runs after Close and refreshes the displays; coins were already taken and
        // saved when paying.
        onComplete?.Invoke();
    }


    protected override void OnRelease()
    {
       
    }

    protected override void UpdateTextLanguage(MessageData newMessageData)
    {
        
    }
}
