/*
 * Lets the player pay coins into a building's progress. UpdateDisplay reads the level and progress
 * from GameDataManager and caches the reward item, the coins still needed and the level. The input
 * handlers keep the amount between 0 and the smaller of the coins needed and the coins held.
 * Submitting opens a pay dialog whose OK callback takes the coins, grants any level-up reward,
 * adds the progress and opens a response dialog, updating the building background first if the
 * level changed. Closing the response dialog saves, dispatches the coin and item change events and
 * refreshes this dialog.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using GALDARA.Jalvirio.Core;
public class OutGameShopDialog : DialogBase
{
    /// <summary>
    /// Set by SetUp and read by UpdateDisplay, by submission and by the background update, so SetUp
    /// must run first.
    /// </summary>
    private BuildingType currentBuildingType;

    /// <summary>進捗ゲージルート</summary>
    [SerializeField]
    private Transform progressRoot;

    /// <summary>最大進捗ゲージルート</summary>
    [SerializeField]
    private Transform maxProgressRoot;

    /// <summary>店舗名</summary>
    [SerializeField]
    private UiAutoReplaceText shopNameText;

    /// <summary>入力テキスト</summary>
    [SerializeField]
    private InputField inputText;

    /// <summary>進捗テキスト</summary>
    [SerializeField]
    private UiAutoReplaceText progressText;

    /// <summary>支払いダイアログ</summary>
    [SerializeField]
    private OutGameShopPayDialog payDialogPrefab;
    /// <summary>
    /// Kept so the OK callback can hide or switch it and OnRelease can destroy it; each submit
    /// overwrites it with a new instance.
    /// </summary>
    private OutGameShopPayDialog payDialog;

    /// <summary>レスポンスダイアログ</summary>
    [SerializeField]
    private OutGameShopResponseDialog responseDialogPrefab;
    private OutGameShopResponseDialog responseDialog;

    /// <summary>報酬アイテムID</summary>
    private int rewardItemId = 0;
    /// <summary>次レベルに必要なコイン数</summary>
    private int needCoinCount = 0;
    /// <summary>現在のレベル</summary>
    private int currentLevel = 0;
    /// <summary>前回のインプットコイン数</summary>
    private int prevInputCoinCount = 0;

    /// <summary>
    /// セットアップ
    /// </summary>
    public void SetUp(BuildingType type)
    {

        currentBuildingType = type;
        // A building type not listed here leaves the shop name text unchanged.
        switch (type)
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

        UpdateDisplay();
    }

    public void UpdateDisplay()
    {
        // At max level the cached amount, reward and level are not re-read, so they keep their
        // earlier values. On a dialog first set up at max, the needed amount is 0, which clamps
        // any input to 0 and turns submit into a no-op.
        if(GameDataManager.I.IsShopLevelMax(currentBuildingType))
        {
            progressRoot.gameObject.SetActiveCheck(false);
            maxProgressRoot.gameObject.SetActiveCheck(true);
        }
        else
        {
            progressRoot.gameObject.SetActiveCheck(true);
            maxProgressRoot.gameObject.SetActiveCheck(false);

            BuildingData buildingData = GameDataManager.I.GetShopData(currentBuildingType);
            int currentProgress = GameDataManager.I.GetShopCurrentLevelProgress(currentBuildingType);
            currentLevel = GameDataManager.I.GetShopLevel(currentBuildingType);
            // The entry at the current level supplies the requirement shown and the reward granted
            // when that requirement is paid in full.
            BuildingData.BuildingLevelData levelData = buildingData.BuildingLevels[currentLevel];
            rewardItemId = levelData.RewardItemId;
            progressText.text = string.Format("{0} / {1}", currentProgress, levelData.NeedCoinLevel);
            // Example: a requirement of 500 with 320 already paid shows "320 / 500" and leaves 180
            // needed.
            needCoinCount = levelData.NeedCoinLevel - currentProgress;

        }

        // Clears the input and its last valid value, so that after paying the amount starts again
        // from 0.
        inputText.text = string.Empty;
        prevInputCoinCount = 0;
    }

    /// <summary>
    /// 入力値の変更
    /// </summary>
    public void OnTextChanged()
    {
        int inputData = 0;
        if(int.TryParse(inputText.text, out inputData))
        {
            // Clamped first to the coins still needed, then to the coins held: with 180 needed and
            // 150 held, typing 300 becomes 180 and then 150.
            inputData = Mathf.Clamp(inputData, 0, needCoinCount);
            inputData = Mathf.Clamp(inputData, 0, GameDataManager.I.Player.Coin);
            prevInputCoinCount = inputData;
            inputText.text = inputData.ToString();
        }
        else
        {
            // Text that does not parse, such as an empty field or letters, is replaced by the last
            // valid amount.
            inputText.text = prevInputCoinCount.ToString();
        }
    }

    /// <summary>
    /// プラスボタンクリック
    /// </summary>
    public void OnClickUp()
    {
        int inputData = 0;
        if (int.TryParse(inputText.text, out inputData))
        {
            // Steps up by 100 under the same two clamps: from 120, with 180 needed and enough
            // coins held, 220 clamps to 180.
            inputData = Mathf.Clamp(inputData + 100, 0, needCoinCount);
            inputData = Mathf.Clamp(inputData, 0, GameDataManager.I.Player.Coin);
            prevInputCoinCount = inputData;
            inputText.text = inputData.ToString();
        }
        else
        {
            inputText.text = prevInputCoinCount.ToString();
        }
    }

    /// <summary>
    /// マイナスボタンをクリック
    /// </summary>
    public void OnClickDown()
    {
        int inputData = 0;
        if (int.TryParse(inputText.text, out inputData))
        {
            // Steps down by 100 and never goes below 0: from 60 the amount becomes 0.
            inputData = Mathf.Clamp(inputData - 100, 0, needCoinCount);
            inputData = Mathf.Clamp(inputData, 0, GameDataManager.I.Player.Coin);
            prevInputCoinCount = inputData;
            inputText.text = inputData.ToString();
        }
        else
        {
            inputText.text = prevInputCoinCount.ToString();
        }
    }
    public void OnClickNo()
    {
        Close();
        // OutGameShopDisplayParts.ShowTalkMenu handles this event and fades back in the talk menu
        // that OnClickShop hid.
        UiEventNotificationCenter.I.Dispatch("ShowTalkMenuEvent");
    }

    /// <summary>
    /// 進捗を加算ボタンをクリック
    /// </summary>
    public void OnClickSubmit()
    {
        // An amount of zero opens no pay dialog.
        if(prevInputCoinCount == 0)
        {
            return;
        }

        // A level-up happens only when the amount equals the remaining requirement; the input
        // clamps keep the amount from going above it.
        bool canLevelUp = (prevInputCoinCount == needCoinCount);
        payDialog = Instantiate(payDialogPrefab,transform.parent);
        payDialog.transform.SetLocalPosition(Vector3.zero);
        payDialog.transform.SetLocalScale(1);
        // currentLevel + 1 is the zero-based index of the level being reached; both dialogs add 1
        // again when they show it.
        payDialog.SetUp(canLevelUp,currentBuildingType,prevInputCoinCount,currentLevel+1, () =>
        {
            ItemData itemData = null;
            // The reward is looked up only on a level-up; if TryGetItem finds nothing, itemData
            // stays null and the response shows no reward.
            if (canLevelUp) GameDataManager.I.TryGetItem(rewardItemId, out itemData);
            // Coins are taken and the gift given before the progress is added, so that its save
            // holds all three even if the response dialog is never closed.
            GameDataManager.I.Player.UseCoin(prevInputCoinCount);
            if (itemData != null) GameDataManager.I.Player.CharaData.GetItem(itemData.ID);
            GameDataManager.I.AddShopProgress(currentBuildingType, prevInputCoinCount,out int oldLevel ,out int newLevel);

            // The response dialog is parented to the current layout's dialog root and sized to
            // fill it.
            RectTransform parentRect = GameMainSceneBase.I.UiManager.CurrentUiLayout.DialogRoot;
            responseDialog = Instantiate(responseDialogPrefab.gameObject).GetComponent<OutGameShopResponseDialog>();
            responseDialog.CachedRectTrans.SetParent(parentRect);
            responseDialog.CachedRectTrans.SetLocalPosition(Vector3.zero);
            responseDialog.CachedRectTrans.localScale = Vector3.one;
            responseDialog.CachedRectTrans.sizeDelta = parentRect.sizeDelta;
            responseDialog.SetUp(itemData,currentBuildingType,prevInputCoinCount,currentLevel+1,()=>
            {
                // Saves, broadcasts the coin and item changes to other displays, then re-reads the
                // new level and progress into this dialog.
                GameDataManager.I.SavePlayerData();

                UiEventNotificationCenter.I.Dispatch("PlayerCoinChangedEvent");
                UiEventNotificationCenter.I.Dispatch("PlayerItemChangedEvent");
                UpdateDisplay();
            });

            // On a level change the pay dialog is hidden, then the building background updates,
            // and the response shows after that (Switch needs the pay dialog fully hidden).
            if (oldLevel != newLevel)
            {
                payDialog.Hide(() => StartCoroutine(UpdateShopLevel(() =>
                {
                    payDialog.Switch(responseDialog);
                })));
            }
            else
            {
                payDialog.Switch(responseDialog);
            }
        });
        payDialog.Open(DialogBase.UiOpenBehavior.HideOther);
    }

    /// <summary>
    /// 店を変化させる。
    /// </summary>
    private IEnumerator UpdateShopLevel(Action onComplete)
    {


        // Each building type gets a block of (max level + 1) background states, offset by the new
        // level. For example, a type value of 2, a max level of 3 and a new level of 1 give 2 * 4
        // + 1 = 9.
        int bgState = (int)currentBuildingType * (GameDataManager.I.GetMaxLevel(currentBuildingType) + 1) + GameDataManager.I.GetShopLevel(currentBuildingType);
        yield return GameMainSceneBase.I.ModelManager.CurrentDirection.ChangeDirectionState(new DirectionBase.DirectionStateInfo()
        {
            BgState = bgState
        },()=>
        {
            // Tells OutGameShopLevelParts to refresh its level text.
            UiEventNotificationCenter.I.Dispatch("ShopLevelChangeEvent");
        });

        DelegateExtensionMethod.InvokeIfNotNull(onComplete);
    }

    protected override void OnRelease()
    {
        // The pay dialog is created under this dialog's parent rather than as a child, so it is
        // destroyed here explicitly (OnRelease runs from the base class's OnDestroy).
        if(payDialog)
        {
            Destroy(payDialog.gameObject);
        }
    }

    protected override void UpdateTextLanguage(MessageData newMessageData)
    {
        
    }
}
