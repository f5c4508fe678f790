/// <summary>
/// Holds the string keys for in-game notifications, added to the common keys, that parts and
/// layouts pass to UiEventNotificationCenter to dispatch events and match handlers. The keys follow
/// the flow of play: stage selection and map moves, battle start, the player's turn from start
/// through skill and monster selection to attack end, the opponent's turn, then battle end, results
/// and stage clear, and finally the rest, treasure, event and talk menus. Most values are the
/// constant's name without its trailing "Key". OnBattleStartEventKey and ShowTalkOverMenuEventKey
/// differ from that pattern, so code should always use the constant rather than retype the string.
/// </summary>
public class InGameNotificationEventKey : CommonNotificationEventKey
{
    public const string OnStartStageSelectEventKey = "OnStartStageSelectEvent";
    
    public const string OnEndStageSelectEventKey = "OnEndStageSelectEvent";
    
    public const string UpdateStageDisplayEnvetKey = "UpdateStageDisplayEnvet";
    
    public const string OnStageMoveEndEventKey = "OnStageMoveEndEvent";

    public const string OnMapChangeStartEventKey = "OnMapChangeStartEvent";
    
    public const string OnMapChangeEndEventKey = "OnMapChangeEndEvent";
    
    public const string OnPlayerDieEventKey = "OnPlayerDieEvent";
    
    public const string OnMonsterBornEventKey = "OnMonsterBornEvent";

    public const string OnMonsterDieEventKey = "OnMonsterDieEvent";

    public const string OnBattleStartEventKey = "OnBattleStartEventKeyEvent";

    public const string OnPlayerStateUpdateEventKey = "OnPlayerStateUpdateEvent";

    public const string OnMonsterStateUpdateEventKey = "OnMonsterStateUpdateEvent";

    public const string OnMyTurnStartEventKey = "OnMyTurnStartEvent";

    public const string OnMyTurnStartPrepareEventKey = "OnMyTurnStartPrepareEvent";

    public const string OnMyTurnStartInitializeEventKey = "OnMyTurnStartInitializeEvent";

    public const string OnMyTurnSkillSelectStartEventKey = "OnMyTurnSkillSelectStartEvent";

    public const string OnMyTurnSkillSelectEventKey = "OnMyTurnSkillSelectEvent";

    public const string OnMyTurnSkillSelectedEventKey = "OnMyTurnSkillSelectedEvent";

    public const string OnMyTurnMonsterSelectStartEventKey = "OnMyTurnMonsterSelectStartEvent";

    public const string OnMyTurnMonsterSelectEventKey = "OnMyTurnMonsterSelectEvent";
    
    public const string OnMyTurnMonsterSelectCancelEventKey = "OnMyTurnMonsterSelectCancelEvent";

    public const string OnMyTurnMonsterSelectedEventKey = "OnMyTurnMonsterSelectedEvent";

    public const string OnSkillAttackedEventKey = "OnSkillAttackedEvent";
    
    public const string OnSummonInvokedEventKey = "OnSummonInvokedEvent";
    
    public const string OnDamageAttackedEventKey = "OnDamageAttackedEvent";
    
    public const string DisplayDamageEventKey = "DisplayDamageEvent";
    
    public const string DisplaySkillMessageEventKey = "DisplaySkillMessageEvent";

    public const string OnBuffStateUpdateEventKey = "OnBuffStateUpdateEvent";
    
    public const string OnBuffEffectEventKey = "OnBuffEffectEvent";

    public const string OnMyTurnSkillAttackEndEventKey = "OnMyTurnSkillAttackEndEvent";

    public const string OnMyTurnEndEventKey = "OnMyTurnEndEvent";

    public const string OnOpTurnStartEventKey = "OnOpTurnStartEvent";

    public const string OnOpTurnStartPrepareEventKey = "OnOpTurnStartPrepareEvent";

    public const string OnOpTurnSkillAttackEndEventKey = "OnOpTurnSkillAttackEndEvent";

    public const string OnOpTurnEndEventKey = "OnOpTurnEndEvent";

    public const string OnBattleEndEventKey = "OnBattleEndEvent";

    public const string OnToResultEventKey = "OnToResultEvent";
    
    public const string OnStageClearEventKey = "OnStageClearEvent";
    
    public const string OnBattleEndToChangeSceneKey = "OnBattleEndToChangeScene";
    
    public const string ShowTalkOverMenuEventKey = "ShowTalkMenuEvent";
    
    public const string ShowEventDialogEventKey = "ShowEventDialogEvent";

    public const string ShowRestSelectDialogEventKey = "ShowRestSelectDialogEvent";

    public const string ShowTreasureMenuEventKey = "ShowTreasureMenuEvent";
}
