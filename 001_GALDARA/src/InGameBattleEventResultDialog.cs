/*
 * Shows an event's result message. On confirm it marks the current stage cleared first and then
 * reloads the main scene, so the reload sees the flag.
 */
using GALDARA.Jalvirio.Core;
using UnityEngine;

/// <summary>
/// 숙영지 이벤트 결과 UI
/// </summary>
public class InGameBattleEventResultDialog : DialogBase
{
    [SerializeField] private UiAutoReplaceText resultText;

    public void SetUp(MessageType resultDisplay)
    {
        resultText.ChangeTextByKey(resultDisplay);
    }

    public void OnClickOver()
    {
        GameDataManager.I.Player.IngameData.CurrentStageIsCleared = true;
        GameMainSceneBase.I.ReloadAll(null, null, null);
    }

    protected override void OnRelease()
    {
    }

    protected override void UpdateTextLanguage(MessageData newMessageData)
    {
    }
}
