/*
 * Controls the shop screen's talk menu. The shop button creates and opens a single
 * OutGameShopDialog for the building in the setup parameter, fades the menu out and dispatches an
 * event that hides the simple talk. The "ShowTalkMenuEvent" sent by that dialog's No button fades
 * the menu back in. The back button checks chapter clear and returns to the home layout, and
 * destroying these parts also destroys the shop dialog.
 */
using DG.Tweening;
using GALDARA.Jalvirio.Core;
using UnityEngine;

/// <summary>
/// 店の表示パーツ
/// </summary>
public class OutGameShopDisplayParts : UiPartsBase
{

    /// <summary>カンバスグループ</summary>
    [SerializeField]
    private CanvasGroup _canvasGroup;

    /// <summary>店ダイアログのプレハブ</summary>
    [SerializeField]
    private OutGameShopDialog shopDialogPrefab;
    private OutGameShopDialog shopDialog;

    protected override UiPartsBase.UiEventData[] partsCustomEventDatas
    {
        get
        {
            // Registers ShowTalkMenu for "ShowTalkMenuEvent"; HideTalkMenu has no event of its own
            // and is called directly.
            return new UiPartsBase.UiEventData[]
            {
                new UiPartsBase.UiEventData
                {
                    eventKey = "ShowTalkMenuEvent",targetMethod = ShowTalkMenu
                }
            };
        }
    }


    /// <summary>
    /// 店の表示
    /// </summary>
    private void ShowShopDialog()
    {
        if (param is OutgameSceneShopDirection.SetupParam setupParam)
        {
            // Only one dialog is made; while it exists, further shop clicks only hide the menu
            // again.
            if (shopDialog == null)
            {
                shopDialog = Instantiate(shopDialogPrefab.gameObject, dialogRoot).GetComponent<OutGameShopDialog>();

                shopDialog.CachedRectTrans.SetParent(dialogRoot);
                shopDialog.CachedRectTrans.SetLocalPosition(Vector3.zero);
                shopDialog.CachedRectTrans.localScale = Vector3.one;
                shopDialog.CachedRectTrans.sizeDelta = dialogRoot.sizeDelta;

                shopDialog.SetUp(setupParam.SetupBuildingType);
                shopDialog.Open(DialogBase.UiOpenBehavior.Overlay);
            }

        }
    }

    public void ShowTalkMenu(UiEventNotification notification)
    {
        // interactable switches immediately, while the DOTween fade takes one second.
        _canvasGroup.DOFade(1, 1);
        _canvasGroup.interactable = true;
    }

    public void HideTalkMenu(UiEventNotification notification)
    {
        _canvasGroup.DOFade(0, 1);
        _canvasGroup.interactable = false;
    }

    /// <summary>
    /// ショップボタンタップ
    /// </summary>
    public void OnClickShop()
    {
        ShowShopDialog();
        HideTalkMenu(default);
        UiEventNotificationCenter.I.Dispatch("HideSimmpleTalkEvent");
    }

    /// <summary>
    /// ショップを閉じるボタン
    /// </summary>
    public void OnClickBack()
    {
        // Runs before the display change to the home layout.
        GameDataManager.I.CheckAndSetChapterClear();
        GameMainSceneBase.I.ChangeCurrentDisplay((int)OutGameMainSceneModelManager.DirectionType.Main,
            (int)OutGameMainSceneUiManager.LayoutTypeEnum.Home);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Destroys the dialog these parts created, if it still exists.
        if(shopDialog != null)
        {
            Destroy(shopDialog.gameObject);
        }
    }

    public override System.Collections.IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData)
    {
        // Each setup restores the menu to fully visible and interactable.
        _canvasGroup.alpha = 1;
        _canvasGroup.interactable = true;

        yield break;
    }



    protected override void UpdateTextLanguage(MessageData newMessageData)
    {
        
    }
}
