/*
 * Shows the player's location in a text field. It refreshes on setup, on a language change and on
 * PlayerChangeLocateEvent, which is bound through partsCustomEventDatas.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using GALDARA.Jalvirio.Core;

public class LocationDisplayParts : UiPartsBase
{
    [SerializeField]
    private Text locationDisplayText = null;

    protected override UiEventData[] partsCustomEventDatas =>
        new UiEventData[]
        {
        new UiEventData()
        {
                eventKey = UiEventNameDefine.PlayerChangeLocateEvent,
                targetMethod = new UiEventNotificationCenter.OnNotification(OnLocationChanged)
            }
        };

    public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData)
    {
        UpdateLocationDisplay();
        yield break;
    }

    /// <summary>
    /// 언어 변경시 위치 텍스트 수정
    /// </summary>
    protected override void UpdateTextLanguage(MessageData newMessageData)
    {
        UpdateLocationDisplay();
    }

    private void OnLocationChanged(UiEventNotification notification)
    {
        UpdateLocationDisplay();
    }

    protected void UpdateLocationDisplay()
    {
        // Does nothing if no text component is assigned.
        if (!locationDisplayText)
            return;

        // During a run, StageNameFormat gets the progress enum's numeric value plus one; with no
        // in-game data, ChapterFormat gets the current chapter.
        if (GameDataManager.I.Player.IngameData != null)
        {
            locationDisplayText.text = GameMessageManager.I.GetMessage(MessageType.StageNameFormat, (int)GameDataManager.I.Player.IngameData.CurrentProgress + 1);
            return;
        }

        locationDisplayText.text = GameMessageManager.I.GetMessage(MessageType.ChapterFormat, GameDataManager.I.Player.CurrentChapter);
    }
}
