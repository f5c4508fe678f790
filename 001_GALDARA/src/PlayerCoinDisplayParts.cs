/*
 * Shows the player's coin count as text, refreshed on setup, on a language change and whenever
 * PlayerCoinChangedEvent is dispatched.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using GALDARA.Jalvirio.Core;

public class PlayerCoinDisplayParts : UiPartsBase
{
    [SerializeField]
    private Text coinDisplayText = null;

    /// <summary>
    /// Binds PlayerCoinChangedEvent to OnPlayerCoinChanged; a new array is built on each read of
    /// this property.
    /// </summary>
    protected override UiEventData[] partsCustomEventDatas =>
        new UiEventData[]
        {
        new UiEventData()
        {
                eventKey = UiEventNameDefine.PlayerCoinChangedEvent,
                targetMethod = new UiEventNotificationCenter.OnNotification(OnPlayerCoinChanged)
            }
        };

    public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData)
    {
        UpdateCoinDisplay();
        yield break;
    }

    /// <summary>
    /// 언어 변경시 코인 텍스트 수정
    /// </summary>
    protected override void UpdateTextLanguage(MessageData newMessageData)
    {
        UpdateCoinDisplay();
    }

    private void OnPlayerCoinChanged(UiEventNotification notification)
    {
        UpdateCoinDisplay();
    }

    protected void UpdateCoinDisplay()
    {
        if (!coinDisplayText)
            return;

        // Writes the raw number with no formatting; an unassigned text component skips the update.
        coinDisplayText.text = GameDataManager.I.Player.Coin.ToString();
    }
}
