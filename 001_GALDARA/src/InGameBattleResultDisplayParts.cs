using System.Collections;
using GALDARA.Jalvirio.Core;
using UnityEngine;

/// <summary>
/// Opens the battle result dialog when a won battle goes to its result, and from it the skill
/// choice and, when every slot is full, the skill exchange.
/// </summary>
public class InGameBattleResultDisplayParts : UiPartsBase
{
    [SerializeField]
    private InGameBattleResultDialog resultDialogPrefab;
    private InGameBattleResultDialog resultDialog;

    [SerializeField]
    private InGameBattleResultGetSkillDialog getSkillDialogPrefab;
    private InGameBattleResultGetSkillDialog getSkillDialog;

    [SerializeField]
    private InGameBattleExchangeSkillDialog exchangeSkillDialogPrefab;
    private InGameBattleExchangeSkillDialog exchangeSkillDialog;

    protected override UiEventData[] partsCustomEventDatas => new[]
    {
        new UiEventData()
        {
            eventKey = InGameNotificationEventKey.OnToResultEventKey,
            targetMethod = OnToResult
        },
    };

    private MonsterStage monsterStage => GameDataManager.I.Player.IngameData.CurrentStage.Stage as MonsterStage;

    public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData)
    {
        yield break;
    }

    protected override void UpdateTextLanguage(MessageData newMessageData)
    {
    }

    private void OnToResult(UiEventNotification notification)
    {
        resultDialog = CreateDialog(resultDialogPrefab);
        resultDialog.SetUp(monsterStage, OpenGetSkillDialog, null);
        resultDialog.Open(DialogBase.UiOpenBehavior.Overlay);
    }

    private void OpenGetSkillDialog()
    {
        getSkillDialog = CreateDialog(getSkillDialogPrefab);
        getSkillDialog.SetUp(monsterStage, OpenExchangeSkillDialog);
        getSkillDialog.Open(DialogBase.UiOpenBehavior.Overlay);
    }

    /// <summary>
    /// The exchange takes the skill choice's place, so closing it goes back to the result.
    /// </summary>
    private void OpenExchangeSkillDialog(SkillData skill)
    {
        exchangeSkillDialog = CreateDialog(exchangeSkillDialogPrefab);
        exchangeSkillDialog.SetUp(skill, false, null);
        getSkillDialog.Switch(exchangeSkillDialog);
    }
}
