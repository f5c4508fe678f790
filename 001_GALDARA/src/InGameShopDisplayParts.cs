/*
 * Runs the shop stage's talk menu and the dialogs behind it. The menu starts transparent and lets
 * clicks through, fades in on "ShowTalkMenuEvent", and blocks clicks only after the fade. The shop
 * button opens the shop dialog and hides the menu. The shop dialog's three callbacks lead to the
 * exchange-skill, item-sell and skill-update dialogs, each created when its field is null.
 * OnClickOver marks the stage cleared and reloads the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using GALDARA.Jalvirio.Core;

public class InGameShopDisplayParts : UiPartsBase
{
	[SerializeField]
	private CanvasGroup _canvasGroup;
	
	[SerializeField]
	private InGameBattleShopDialog shopDialogPrefab;
	private InGameBattleShopDialog shopDialog;
	
	[SerializeField]
	private InGameBattleExchangeSkillDialog exchangeSkillDialogPrefab;
	private InGameBattleExchangeSkillDialog exchangeSkillDialog;

	[SerializeField]
	private InGameBattleUpdateSkillDialog updateSkillDialogPrefab;
	private InGameBattleUpdateSkillDialog updateSkillDialog;
	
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
					eventKey = "ShowTalkMenuEvent",
					targetMethod = ShowTalkMenu
				},
			};
		}
	}

	public void OpenShopDialog()
	{
		if (this.shopDialog == null)
		{
			this.shopDialog = CreateDialog(this.shopDialogPrefab);

			// Dialogs destroy themselves when closed, so each sub dialog below is made and set up
			// again, with the skill or item and sell callback of that open.
			this.shopDialog.SetUp(delegate (SkillData skill, Action onSell)
			{
				this.OpenExchangeSkillDialog(skill, onSell);
			},
			this.OpenItemSellDialog,
			delegate ()
			{
				this.OpenUpdateSkillDialog();
			});
		}

		this.shopDialog.Open(DialogBase.UiOpenBehavior.Overlay);
	}

	private void OpenItemSellDialog(ItemData item, Action onSell)
	{
		if (this.itemDisplayDialog == null)
		{
			this.itemDisplayDialog = CreateDialog(this.itemDisplayDialogPrefab);

			this.itemDisplayDialog.SetUp(item, true, onSell);
		}

		// Sub dialogs open with HideOther, while the shop dialog itself opens as an overlay.
		this.itemDisplayDialog.Open(DialogBase.UiOpenBehavior.HideOther);
	}

	public void OpenExchangeSkillDialog(SkillData skill, Action onSell)
	{
		if (this.exchangeSkillDialog == null)
		{
			this.exchangeSkillDialog = CreateDialog(this.exchangeSkillDialogPrefab);

			// The true flag and onSell match the item-sell dialog's setup; treasure display passes
			// false and null instead.
			this.exchangeSkillDialog.SetUp(skill, true, onSell);
		}

		this.exchangeSkillDialog.Open(DialogBase.UiOpenBehavior.HideOther);
	}

	public void OpenUpdateSkillDialog()
	{
		if (this.updateSkillDialog == null)
		{
			this.updateSkillDialog = CreateDialog(this.updateSkillDialogPrefab);

			// Unlike rest parts, which pass (false, 1, complete), the shop passes no completion
			// callback.
			this.updateSkillDialog.SetUp(true, -1, null);
		}

		this.updateSkillDialog.Open(DialogBase.UiOpenBehavior.HideOther);
	}

	public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData)
	{
		this._canvasGroup.alpha = 0f;
		// While invisible the group must not block raycasts, or it would swallow clicks meant for
		// what is underneath.
		this._canvasGroup.blocksRaycasts = false;
		yield break;
	}

	protected override void UpdateTextLanguage(MessageData newMessageData)
	{
	}

	public void ShowTalkMenu(UiEventNotification notification)
	{
		this._canvasGroup.DOFade(1f, 1f)
			.OnComplete(delegate ()
			{
				// Clicks are enabled only after the one-second fade ends, so the menu cannot be
				// pressed while it is fading in.
				this._canvasGroup.blocksRaycasts = true;
			});
	}

	public void HideTalkMenu(UiEventNotification notification)
	{
		// Clicks are cut off before the fade starts, so the menu cannot be pressed while it is
		// fading out.
		this._canvasGroup.blocksRaycasts = false;
		this._canvasGroup.DOFade(0f, 1f);
	}

	public void OnClickShop()
	{
		OpenShopDialog();
		// HideTalkMenu is not bound to any event here and ignores its argument, so null is passed.
		HideTalkMenu(null);
	}

	public void OnClickOver()
	{
		// The cleared flag is set before ReloadAll runs.
		GameDataManager.I.Player.IngameData.CurrentStageIsCleared = true;
		GameMainSceneBase.I.ReloadAll();
	}
}
