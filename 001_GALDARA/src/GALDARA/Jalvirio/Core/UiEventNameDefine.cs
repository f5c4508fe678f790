/*
 * Holds the event keys that UI senders and listeners share. Being const, each string is copied at
 * compile time into the code that uses it, so an edited value reaches other assemblies only once
 * they are rebuilt. A blank line splits the list, and every name in the second group concerns a
 * battle and its turns.
 */
namespace GALDARA.Jalvirio.Core
{
    /// <summary>
    /// Event names sent through UiEventNotificationCenter. The string, not the constant's name, is
    /// what senders and listeners match on, so each value is the exact text the listeners use.
    /// </summary>
    public static class UiEventNameDefine
    {
        public const string OnStartStageSelectEvent = "OnStartStageSelectEvent";
        public const string ShowSimmpleTalkEvent = "ShowSimmpleTalkEvent";
        public const string PlayerCoinChangedEvent = "PlayerCoinChangedEvent";
        public const string PlayerChangeLocateEvent = "PlayerChangeLocateEvent";

        /// <summary>
        /// This name alone carries both Key and Event, and listeners must match that whole text,
        /// suffix included.
        /// </summary>
        public const string OnBattleStartEventKeyEvent = "OnBattleStartEventKeyEvent";
        public const string OnMyTurnStartEvent = "OnMyTurnStartEvent";
        public const string OnMyTurnStartPrepareEvent = "OnMyTurnStartPrepareEvent";
        public const string OnMyTurnStartInitializeEvent = "OnMyTurnStartInitializeEvent";
        public const string OnMyTurnEndEvent = "OnMyTurnEndEvent";
        public const string OnOpTurnStartEvent = "OnOpTurnStartEvent";
        public const string OnOpTurnStartPrepareEvent = "OnOpTurnStartPrepareEvent";
        public const string OnOpTurnSkillAttackEndEvent = "OnOpTurnSkillAttackEndEvent";
        public const string OnOpTurnEndEvent = "OnOpTurnEndEvent";
        public const string OnPlayerDieEvent = "OnPlayerDieEvent";
        public const string OnMonsterDieEvent = "OnMonsterDieEvent";
        public const string OnSummonInvokedEvent = "OnSummonInvokedEvent";
        public const string OnBattleEndEvent = "OnBattleEndEvent";
        public const string OnBattleEndToChangeScene = "OnBattleEndToChangeScene";
    }
}
