/*
 * Runs the treasure stage's menu. It starts transparent and fades in on "ShowTreasureMenuEvent".
 * The treasure button opens the treasure dialog and fades the menu out. The treasure dialog shows
 * each item through a display dialog with no sell action, and OnClickOver marks the stage cleared
 * and reloads the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using GALDARA.Jalvirio.Core;

public class InGameTreasureDisplayParts : UiPartsBase
{
	[SerializeField]
	private CanvasGroup _canvasGroup;
	
	[SerializeField]
	private InGameTreasureDialog treasureDialogPrefab;
	private InGameTreasureDialog treasureDialog;

	[SerializeField]
	private ItemDisplayDialog itemDisplayDialogPrefab;
	private ItemDisplayDialog itemDisplayDialog;

	protected override UiEventData[] partsCustomEventDatas
	{
		get
		{
			return new UiEventData[]
			{
				new UiEventData
				{
					eventKey = "ShowTreasureMenuEvent",
					targetMethod = ShowTreasureMenu
				},
			};
		}
	}

	private void OpenItemDisplayDialog(ItemData item)
	{
		if (this.itemDisplayDialog == null)
		{
			this.itemDisplayDialog = CreateDialog(this.itemDisplayDialogPrefab);

			// Item display here has no sell action. The dialog destroys itself when closed, so the
			// next open sets it up with the item then given.
			this.itemDisplayDialog.SetUp(item, false, null);
		}

		// This opens as an overlay, where the shop's sell dialog uses HideOther.
		this.itemDisplayDialog.Open(DialogBase.UiOpenBehavior.Overlay);
	}

	public void OpenTreasureDialog()
	{
		if (this.treasureDialog == null)
		{
			this.treasureDialog = CreateDialog(this.treasureDialogPrefab);

			// The method group is passed, so each item the treasure dialog shows goes through
			// OpenItemDisplayDialog.
			this.treasureDialog.SetUp(this.OpenItemDisplayDialog);
		}

		this.treasureDialog.Open(DialogBase.UiOpenBehavior.Overlay);
	}

	public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData)
	{
		// Only the alpha is reset; unlike the shop menu, raycast blocking keeps whatever the
		// prefab sets.
		this._canvasGroup.alpha = 0f;
		yield break;
	}

	protected override void UpdateTextLanguage(MessageData newMessageData)
	{
	}

	public void ShowTreasureMenu(UiEventNotification notification)
	{
		this._canvasGroup.DOFade(1f, 1f);
	}

	public void HideTreasureMenu(UiEventNotification notification)
	{
		this._canvasGroup.DOFade(0f, 1f);
	}

	public void OnClickTreasure()
	{
		OpenTreasureDialog();
		// The dialog opens first, then the menu fades out over one second.
		HideTreasureMenu(null);
	}

	public void OnClickOver()
	{
		// The stage is marked cleared before the whole scene is reloaded.
		GameDataManager.I.Player.IngameData.CurrentStageIsCleared = true;
		GameMainSceneBase.I.ReloadAll();
	}
}
