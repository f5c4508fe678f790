/*
 * Keeps a pool of route buttons for the stage-select phase and shows or hides them by events. Each
 * unblock event carries (id, type) and takes a button from the queue, or instantiates one under
 * the root, and sets it up. The start event fades the group in. The end event fades it out, then
 * clears every used button and returns it to the queue. OnSetUp hides the group and decides from
 * the current stage type whether to show the back button, and OnClickBack returns to that stage's
 * display.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using GALDARA.Jalvirio.Core;

public class InGameMapRootSelectButtonListParts : UiPartsBase
{
	[SerializeField]
	private InGameMapRootSelectButton mapRootSelectButtonPrefab;

	[SerializeField]
	private Transform mapRootSelectButtonRoot;

	[SerializeField]
	private CanvasGroup cacheCanvasGroup;

	[SerializeField]
	private Button backButton;

	/// <summary>
	/// Idle buttons wait here and buttons in use sit in the list; ClearAllButtonSetting moves every
	/// used one back, so a button is in at most one of the two.
	/// </summary>
	private Queue<InGameMapRootSelectButton> mapRootSelectButtonQueue = new Queue<InGameMapRootSelectButton>(8);

	private List<InGameMapRootSelectButton> usedRootSelectButtonList = new List<InGameMapRootSelectButton>(8);

	protected override UiEventData[] partsCustomEventDatas
	{
		get
		{
			return new UiEventData[]
			{
				new UiEventData
				{
					eventKey = "OnMapRootSelectUnblockEvent",
					targetMethod = OnMapRootSelectUnblock
				},
				new UiEventData
				{
					eventKey = "OnStartStageSelectEvent",
					targetMethod = OnStartStageSelect
				},
				new UiEventData
				{
					eventKey = "OnEndStageSelectEvent",
					targetMethod = OnEndStageSelect
				},
			};
		}
	}

	public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData)
	{
		// The group starts invisible, and OnStartStageSelect fades it in over 0.5 seconds.
		this.cacheCanvasGroup.alpha = 0f;
		switch (GameDataManager.I.Player.IngameData.CurrentStage.StageType)
		{
			case StageDataBase.StageType.MonsterNormal:
			case StageDataBase.StageType.MonsterElite:
			case StageDataBase.StageType.MonsterBoss:
			case StageDataBase.StageType.Shop:
				this.backButton.gameObject.SetActiveCheck(true);
				break;
			case StageDataBase.StageType.Rest:
				// For a rest stage the back button shows only while the rest choice is not yet
				// selected; if Stage is not a RestStage, the button's active state is left as it
				// was.
				if (GameDataManager.I.Player.IngameData.CurrentStage.Stage is RestStage restStage)
				{
					this.backButton.gameObject.SetActiveCheck(!restStage.IsSelected);
				}
				break;
			default:
				this.backButton.gameObject.SetActiveCheck(false);
				break;
		}
		yield break;
	}

	protected override void UpdateTextLanguage(MessageData newMessageData)
	{
	}

	private void OnMapRootSelectUnblock(UiEventNotification notification)
	{
		// args[0] must be a boxed int id and args[1] a boxed StageType, in the order
		// InGameMapStage.UnblockButtonClick dispatches them; with fewer than two args the event is
		// ignored.
		if (notification == null || notification.args.Length < 2) return;

		int id = (int)notification.args[0];
		StageDataBase.StageType stageType = (StageDataBase.StageType)notification.args[1];
		
		// Each unblock event takes its own button, so two events for the same id make two buttons.
		this.GetButton().SetUp(id, stageType);
	}

	private void OnStartStageSelect(UiEventNotification notification)
	{
		this.cacheCanvasGroup.DOFade(1f, 0.5f);
	}

	private void OnEndStageSelect(UiEventNotification notification)
	{
		this.cacheCanvasGroup.DOFade(0f, 0.5f)
			.OnComplete(delegate
			{
				// Clearing waits until the fade ends, so the buttons stay visible while the group
				// fades out.
				this.ClearAllButtonSetting();
			});
	}

	private InGameMapRootSelectButton GetButton()
	{
		// Pooled buttons are reused first, and a new instance is made only when the queue is
		// empty.
		if (!this.mapRootSelectButtonQueue.TryDequeue(out InGameMapRootSelectButton mapRootSelectButton))
		{
			mapRootSelectButton = GameObject.Instantiate(this.mapRootSelectButtonPrefab.gameObject, this.mapRootSelectButtonRoot).GetComponent<InGameMapRootSelectButton>();
		}

		this.usedRootSelectButtonList.Add(mapRootSelectButton);

		return mapRootSelectButton;
	}

	private void ClearAllButtonSetting()
	{
		// Each button is hidden and disabled by Clear before it goes back into the queue.
		this.usedRootSelectButtonList.For(delegate (InGameMapRootSelectButton button)
		{
			button.Clear();
			this.mapRootSelectButtonQueue.Enqueue(button);
		});

		// The list is emptied after the loop, not during it.
		this.usedRootSelectButtonList.Clear();
	}

	public void OnClickBack()
	{
		// The back button returns to the display of the current stage type. Shop and rest also set
		// CurrentStageIsCleared to false, the monster types leave it alone, and any other type
		// does nothing.
		switch (GameDataManager.I.Player.IngameData.CurrentStage.StageType)
		{
			case StageDataBase.StageType.MonsterNormal:
			case StageDataBase.StageType.MonsterElite:
			case StageDataBase.StageType.MonsterBoss:
				GameMainSceneBase.I.ChangeCurrentDisplay((int)InGameMainSceneModelManager.DirectionType.Battle,
					(int)InGameMainSceneUiManager.LayoutTypeEnum.Battle, null, true);
				break;
			case StageDataBase.StageType.Shop:
				GameDataManager.I.Player.IngameData.CurrentStageIsCleared = false;
				GameMainSceneBase.I.ChangeCurrentDisplay((int)InGameMainSceneModelManager.DirectionType.Shop,
					(int)InGameMainSceneUiManager.LayoutTypeEnum.Shop, null, true);
				break;
			case StageDataBase.StageType.Rest:
				GameDataManager.I.Player.IngameData.CurrentStageIsCleared = false;
				GameMainSceneBase.I.ChangeCurrentDisplay((int)InGameMainSceneModelManager.DirectionType.Rest,
					(int)InGameMainSceneUiManager.LayoutTypeEnum.Rest, null, true);
				break;
			default:
				break;
		}
	}
}
