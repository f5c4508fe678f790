using System;
using System.Collections;
using UnityEngine;
using GALDARA.Jalvirio.Core;

/// <summary>
/// Event stage: on ShowEventDialogEvent draws an event not yet seen in this run and opens the event
/// dialog, and from it the skill exchange, skill upgrade and result dialogs.
/// </summary>
public class IngameEventParts : UiPartsBase
{
	[SerializeField]
	private InGameBattleEventDialog eventDialogPrefab;

	[SerializeField]
	private InGameBattleEventResultDialog eventResultDialogPrefab;

	[SerializeField]
	private InGameBattleExchangeSkillDialog exchangeSkillDialogPrefab;

	[SerializeField]
	private InGameBattleUpdateSkillDialog updateSkillDialogPrefab;

	protected override UiEventData[] partsCustomEventDatas
	{
		get
		{
			return new UiEventData[]
			{
				new UiEventData
				{
					eventKey = InGameNotificationEventKey.ShowEventDialogEventKey,
					targetMethod = ShowEventDialog
				},
			};
		}
	}

	public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData)
	{
		yield break;
	}

	public void ShowEventDialog(UiEventNotification notification)
	{
		var eventDialog = CreateDialog(this.eventDialogPrefab);
		eventDialog.SetUp(GameDataManager.I.GetRandomEventData(), this.OpenExchangeSkillDialog, this.OpenUpdateSkillDialog, this.OpenEventResultDialog);
		eventDialog.Open(DialogBase.UiOpenBehavior.Overlay);
	}

	private void OpenExchangeSkillDialog(SkillData skill, Action onExchange)
	{
		var exchangeSkillDialog = CreateDialog(this.exchangeSkillDialogPrefab);
		exchangeSkillDialog.SetUp(skill, false, onExchange);
		exchangeSkillDialog.Open(DialogBase.UiOpenBehavior.HideOther);
	}

	private void OpenUpdateSkillDialog(int updateCount, Action onUpdateComplete)
	{
		var updateSkillDialog = CreateDialog(this.updateSkillDialogPrefab);
		updateSkillDialog.SetUp(false, updateCount, onUpdateComplete);
		updateSkillDialog.Open(DialogBase.UiOpenBehavior.HideOther);
	}

	/// <summary>
	/// The result replaces the event dialog and any skill dialog still open.
	/// </summary>
	private void OpenEventResultDialog(MessageType result)
	{
		var eventResultDialog = CreateDialog(this.eventResultDialogPrefab);
		eventResultDialog.SetUp(result);
		eventResultDialog.Open(DialogBase.UiOpenBehavior.CloseOther);
	}

	protected override void UpdateTextLanguage(MessageData newMessageData)
	{
	}
}
