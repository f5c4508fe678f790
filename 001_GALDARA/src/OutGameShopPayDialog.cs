/*
 * Asks the player to confirm a payment, showing a message with the coin amount and shop name and,
 * on a level-up, the level reached. OK runs the caller's callback and No closes the dialog.
 */
using UnityEngine;
using GALDARA.Jalvirio.Core;
public class OutGameShopPayDialog : DialogBase
{
    [SerializeField]
    private UiAutoReplaceText payText;

    private System.Action onClickOk;
    public void SetUp(bool levelUp, BuildingType type, int useCoinCount, int nextLevel,  System.Action onClickOk)
    {
        this.onClickOk = onClickOk;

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

        if (levelUp)
        {
            // nextLevel is zero-based, so 1 is added for display: OutGameShopDialog passes
            // currentLevel + 1, so from level 0 (shown as "Lv1") the message shows 2.
            payText.text = GameMessageManager.I.GetMessage(MessageType.OutGameShopPay_Levelup, useCoinCount, shopName, nextLevel + 1);
        }
        else
        {
            payText.text = GameMessageManager.I.GetMessage(MessageType.OutGameShopPay, useCoinCount, shopName);
        }
    }

    public void OnClickOk()
    {
        // OK does not close this dialog; the callback decides whether to hide it or switch it to
        // the response.
        onClickOk();
    }

    public void OnClickNo()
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
