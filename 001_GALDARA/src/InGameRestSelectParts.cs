/*
 * On "ShowRestSelectDialogEvent" it opens the rest choice dialog as an overlay and creates and
 * sets it up when the field is null. Choosing to upgrade opens the skill update dialog and passes
 * along the completion action the rest dialog gave.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using GALDARA.Jalvirio.Core;

public class InGameRestSelectParts : UiPartsBase
{
	[SerializeField]
	private InGameBattleRestSelectDialog restSelectDialogPrefab;
	private InGameBattleRestSelectDialog restSelectDialog;
	
	[SerializeField]
	private InGameBattleUpdateSkillDialog updateSkillDialogPrefab;
	private InGameBattleUpdateSkillDialog updateSkillDialog;
	
	protected override UiEventData[] partsCustomEventDatas
	{
		get
		{
			return new UiEventData[]
			{
				new UiEventData
				{
					eventKey = "ShowRestSelectDialogEvent",
					targetMethod = ShowRestSelectDialog
				},
			};
		}
	}

	public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData)
	{
		yield break;
	}

	public void ShowRestSelectDialog(UiEventNotification notification)
	{
		if (this.restSelectDialog == null)
		{
			this.restSelectDialog = CreateDialog(this.restSelectDialogPrefab);

			// SetUp runs only when the dialog is created, so this callback stays bound until the
			// field is null again.
			this.restSelectDialog.SetUp(delegate (Action complete)
			{
				this.OpenUpdateSkillDialog(complete);
			});
		}

		this.restSelectDialog.Open(DialogBase.UiOpenBehavior.Overlay);
	}

	public void OpenUpdateSkillDialog(Action onUpdateComplete)
	{
		if (this.updateSkillDialog == null)
		{
			this.updateSkillDialog = CreateDialog(this.updateSkillDialogPrefab);

			// The completion action used here is the one passed when the dialog was created; a
			// later call that reuses a live dialog does not rebind it.
			this.updateSkillDialog.SetUp(false, 1, onUpdateComplete);
		}

		this.updateSkillDialog.Open(DialogBase.UiOpenBehavior.Overlay);
	}

	protected override void UpdateTextLanguage(MessageData newMessageData)
	{
	}
}
