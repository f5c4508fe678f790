using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GALDARA.Jalvirio.Core;

/// <summary>
/// Draws the current map, one row of InGameMapStage per depth with lines to their next stages;
/// stage selection unblocks the reachable stages, and the chosen stage is entered.
/// </summary>
public class InGameMapDisplayParts : UiPartsBase
{
	[SerializeField]
	private InGameMapStage mapStagePrefab;

	[SerializeField]
	private Transform deepthRootPrefab;

	[SerializeField]
	private Transform mapStageRoot;

	private Dictionary<int, InGameMapStage> mapStages = new Dictionary<int, InGameMapStage>(32);

	protected override UiEventData[] partsCustomEventDatas
	{
		get
		{
			return new UiEventData[]
			{
				new UiEventData
				{
					eventKey = InGameNotificationEventKey.OnStartStageSelectEventKey,
					targetMethod = OnStartStageSelect
				},
				new UiEventData
				{
					eventKey = InGameNotificationEventKey.OnEndStageSelectEventKey,
					targetMethod = OnEndStageSelect
				},
			};
		}
	}

	public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData)
	{
		var ingameData = GameDataManager.I.Player.IngameData;
		var deepthRoots = new Dictionary<int, Transform>();

		foreach (var formatStage in ingameData.Map.MapFormatStages)
		{
			int deepth = formatStage.MapFormatStageDeepth;
			if (!deepthRoots.TryGetValue(deepth, out var deepthRoot))
			{
				deepthRoot = GameObject.Instantiate(this.deepthRootPrefab.gameObject, this.mapStageRoot).transform;
				deepthRoots.Add(deepth, deepthRoot);
			}

			var mapStage = GameObject.Instantiate(this.mapStagePrefab.gameObject, deepthRoot).GetComponent<InGameMapStage>();
			var mapStageSetting = ingameData.MapStageSettings.First(t => t.FormatStageID == formatStage.MapFormatStageID);
			mapStage.SetUp(formatStage, deepth, mapStageSetting, GetMapStage);
			this.mapStages.Add(formatStage.MapFormatStageID, mapStage);
		}

		// Lines are drawn from the stages' positions, which the layout sets by the next frame.
		yield return null;

		foreach (var mapStage in this.mapStages.Values)
		{
			mapStage.BuildStageLine();
		}
	}

	protected override void UpdateTextLanguage(MessageData newMessageData)
	{
	}

	private InGameMapStage GetMapStage(int formatStageId)
	{
		this.mapStages.TryGetValue(formatStageId, out var mapStage);
		return mapStage;
	}

	private void OnStartStageSelect(UiEventNotification notification)
	{
		foreach (var mapStage in this.mapStages.Values)
		{
			mapStage.UnblockButtonClick();
		}
	}

	/// <summary>
	/// The chosen stage is already the current one in the run data, so reloading opens its screen.
	/// </summary>
	private void OnEndStageSelect(UiEventNotification notification)
	{
		foreach (var mapStage in this.mapStages.Values)
		{
			mapStage.BlockClick();
		}

		GameMainSceneBase.I.ReloadAll();
	}
}
