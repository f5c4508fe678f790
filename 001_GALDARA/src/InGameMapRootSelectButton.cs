/*
 * Shows one route choice for stage selection. SetUp stores a stage id and type, shows and enables
 * the button, and picks the icon and name by the type's enum index. A click broadcasts the stored
 * id on "OnMapRootSelectButtonClickedEvent", and Clear hides and disables the button again.
 */
using UnityEngine;
using UnityEngine.UI;
using GALDARA.Jalvirio.Core;
using DG.Tweening;
using EfficiencyAttributes;

public class InGameMapRootSelectButton : MonoBehaviour
{
	[SerializeField, EnumArray(typeof(StageDataBase.StageType))]
	private Sprite[] stageIconSprites;

	[SerializeField, EnumArray(typeof(StageDataBase.StageType))]
	private MessageType[] stageTypeName;

	[SerializeField]
	private Button stageSlelectButton;

	[SerializeField]
	private Image stageIconImage;

	[SerializeField]
	private Text stageNameText;

	private int stageId;

	private StageDataBase.StageType stageType;

	public void SetUp(int stageId, StageDataBase.StageType stageType)
	{
		this.stageId = stageId;
		this.stageType = stageType;

		gameObject.SetActiveCheck(true);
		stageSlelectButton.interactable = true;

		// The type is cast to int to index arrays laid out by the StageType enum; a null sprite
		// for a type hides the icon object instead.
		if (stageIconSprites[(int)stageType] != null)
		{
			stageIconImage.sprite = stageIconSprites[(int)stageType];
			stageIconImage.gameObject.SetActiveCheck(true);
		}
		else
		{
			stageIconImage.gameObject.SetActiveCheck(false);
		}

		GameMessageManager.I.SetTextMessage(stageNameText, stageTypeName[(int)stageType]);
	}

	public void Clear()
	{
		// Only the id is reset here; stageType keeps its last value until the next SetUp.
		stageId = 0;

		gameObject.SetActiveCheck(false);
		stageSlelectButton.interactable = false;
	}

	public void OnClickButton()
	{
		// Every stage listening on this key gets the id in args[0] and compares it with its own,
		// so only the matching stage reacts.
		UiEventNotificationCenter.I.Dispatch("OnMapRootSelectButtonClickedEvent", new object[] { this.stageId });
	}
}
