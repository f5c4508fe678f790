/*
 * Shows one node of the stage map and decides whether the player can pick it. SetUp stores the
 * format stage, its depth and a getter that finds other nodes by id. BuildStageLine uses that
 * getter to draw a line to each next node, so every target node must be findable when it runs. A
 * node is selectable when it is one level deeper than the current depth and listed in the current
 * node's next ids. UnblockButtonClick then enables it, announces it so a route button is made, and
 * listens for route-button clicks. A click stores this node as current and dispatches the
 * end-select event.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GALDARA.Jalvirio.Core;
using EfficiencyAttributes;

public class InGameMapStage : MonoBehaviour
{
	[SerializeField, EnumArray(typeof(StageDataBase.StageType))]
	private Sprite[] stageIconSprites;

	[SerializeField]
	private Transform stageLineRoot;

	[SerializeField]
	private Image stageLinePrefab;

	[SerializeField]
	private Button stageButton;

	[SerializeField]
	private Sprite clearSprite;

	[SerializeField]
	private Sprite inStageSprite;

	[SerializeField]
	private Sprite selectableSprite;

	[SerializeField]
	private Sprite normalSprite;

	[SerializeField]
	private Image stageIconImage;

	private MapFormatData.MapFormatStage formatStage;

	/// <summary>
	/// Depth of this node in the map; it is compared with the player's CurrentStageDeepth to choose
	/// its state.
	/// </summary>
	private int deepth;

	/// <summary>
	/// Finds a node by format stage id; IsSelectable checks its result for null, but BuildStageLine
	/// uses it directly.
	/// </summary>
	private Func<int, InGameMapStage> mapStageGetter;

	public int FormatStageId => this.formatStage.MapFormatStageID;

	private int[] nextIds => this.formatStage.NextMapFormatStageIDs;

	/// <summary>
	/// A node with no next ids is a terminal node.
	/// </summary>
	public bool IsEnd => this.nextIds.Length == 0;

	public void SetUp(MapFormatData.MapFormatStage formatStage, int deepth, IngameTempData.MapStageSetting mapStageSetting, Func<int, InGameMapStage> mapStageGetter)
	{
		this.formatStage = formatStage;
		this.deepth = deepth;
		this.mapStageGetter = mapStageGetter;

		if (stageIconSprites[(int)formatStage.StageType] != null)
		{
			stageIconImage.sprite = stageIconSprites[(int)formatStage.StageType];
			stageIconImage.SetEnableCheck(true);
		}
		else
		{
			stageIconImage.SetEnableCheck(false);
		}

		// The node starts blocked and unsubscribed, and only UnblockButtonClick opens it again.
		this.BlockClick();
		this.UpdateButtonDisplay();
	}

	public void BuildStageLine()
	{
		for (int i = 0; i < this.nextIds.Length; i++)
		{
			var stageLine = GameObject.Instantiate(this.stageLinePrefab.gameObject, this.stageLineRoot).GetComponent<Image>();

			// One line instance is made per next id and turned and stretched toward that node.
			this.SetStageLine(stageLine, mapStageGetter(this.nextIds[i]).transform);
		}
	}

	private void OnMapRootSelectButtonClick(UiEventNotification notification)
	{
		if (notification == null || notification.args.Length < 1) return;
		int id = (int)notification.args[0];

		// Every unblocked node gets this event, and only the one whose id matches args[0] acts on
		// it.
		if (id == this.FormatStageId)
		{
			OnClickStage();
		}
	}

	public void OnClickStage()
	{
		if (GameSoundManager.IsValid) GameSoundManager.I.PlaySE(GameSetting.Sound.Audio_ID.ButtonClickYes);

		// This node's id and depth become the current ones, so on the next UpdateButtonDisplay it
		// shows the in-stage sprite and its linked nodes one level deeper become selectable.
		GameDataManager.I.Player.IngameData.CurrentFormatStageID = this.FormatStageId;
		GameDataManager.I.Player.IngameData.CurrentStageIsCleared = false;
		GameDataManager.I.Player.IngameData.CurrentStageDeepth = this.deepth;

		UiEventNotificationCenter.I.Dispatch("OnEndStageSelectEvent", new object[] { this.FormatStageId });
	}

	public void BlockClick()
	{
		this.stageButton.interactable = false;
		UiEventNotificationCenter.I.RemoveEventListener("OnMapRootSelectButtonClickedEvent", OnMapRootSelectButtonClick);
	}

	public void UnblockButtonClick()
	{
		// Example: at current depth 2, a depth-3 node whose id is in the current node's next ids
		// is unblocked, while an unlinked depth-3 node stays blocked.
		if (this.deepth == GameDataManager.I.Player.IngameData.CurrentStageDeepth + 1 && this.IsSelectable())
		{
			this.stageButton.interactable = true;
			// The args order (id, type) is what the route list's OnMapRootSelectUnblock reads.
			UiEventNotificationCenter.I.Dispatch("OnMapRootSelectUnblockEvent", new object[] { this.FormatStageId, this.formatStage.StageType });
			UiEventNotificationCenter.I.AddEventListener("OnMapRootSelectButtonClickedEvent", OnMapRootSelectButtonClick);
		}
	}

	public void UpdateButtonDisplay()
	{
		bool isSelectable = this.IsSelectable(); 

		// At or above the current depth, the current node shows in-stage and every other node
		// shows clear, whether or not it was visited.
		if (this.deepth <= GameDataManager.I.Player.IngameData.CurrentStageDeepth)
		{
			if (this.FormatStageId == GameDataManager.I.Player.IngameData.CurrentFormatStageID)
			{
				this.stageButton.image.sprite = this.inStageSprite;
			}
			else
			{
				this.stageButton.image.sprite = this.clearSprite;
			}
		}
		else if (this.deepth == GameDataManager.I.Player.IngameData.CurrentStageDeepth + 1)
		{
			// 現在登っているステージに繋がっている地点はselectableにする
			if (isSelectable)
			{
				this.stageButton.image.sprite = this.selectableSprite;
			}
			else
			{
				this.stageButton.image.sprite = this.clearSprite;
			}
		}
		else
		{
			// Nodes two or more levels deeper use the normal sprite.
			this.stageButton.image.sprite = this.normalSprite;
		}
	}

	private bool IsSelectable()
	{
		var stage = this.mapStageGetter(GameDataManager.I.Player.IngameData.CurrentFormatStageID);

		// A missing current node or empty next ids means nothing is selectable.
		if (stage != null && stage.nextIds != null && stage.nextIds.Length > 0 &&
			stage.nextIds.Contains(this.FormatStageId))
		{
			return true;
		}

		return false;
	}

	[MethodButton]
	private void SetStageLine(Image stageLine, Transform targetTransform)
	{
		// Vector2.Angle gives an unsigned 0 to 180 degrees, and the sign is flipped when the
		// target is above. Example: a target straight up gives 90, flipped to -90, and -90 about
		// Vector3.back turns the line to point up.
		var srcPos = (Vector2)this.transform.position;
		var destPos = (Vector2)targetTransform.position;
		var dir = (destPos - srcPos).normalized;
		float angle = Vector2.Angle(Vector2.right, dir);
		angle = (dir.y > 0f) ? -angle : angle;

		stageLine.transform.rotation = Quaternion.AngleAxis(angle, Vector3.back);

		// The world distance is divided by lossyScale.x to get a local width, so a distance of 200
		// at scale 2 gives a width of 100; the height stays at 10.
		float distance = Vector2.Distance(srcPos, destPos);
		(stageLine.transform as RectTransform).sizeDelta = new Vector2(distance / this.transform.lossyScale.x, 10f);
	}
}
