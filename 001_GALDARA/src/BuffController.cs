/*
 * Tracks one buff on one battler: its remaining turns and stored charge, both taken from a
 * BuffData in SetUp. SetUp must run first. It uses the battler's type to pick either the player's
 * or the opponent's turn-end and turn-start-prepare events, and subscribes the two handlers that
 * OnDestroy later unsubscribes. On those events the handlers count turns down and dispatch damage,
 * shield, heal or modifier events aimed at the same battler. ExcuteByCharge lets a caller spend
 * charge against an amount, and ReGet updates the counters when the buff is applied again; each
 * change is reported through OnBuffStateUpdateEvent with the current turn and charge.
 */
using System;
using GALDARA.Jalvirio.Core;
using UnityEngine;

public class BuffController : MonoBehaviour
{
    /// <summary>
    /// Null until SetUp runs, so reading UseType before then fails with a null reference.
    /// </summary>
    BuffData buffData;
    private BattleController battleController;
    /// <summary>
    /// Turns left. The handlers only count it down while it is positive, so a zero or negative
    /// value stays as it is.
    /// </summary>
    private int holdTurn;
    /// <summary>
    /// Set in SetUp only for AddCharge buffs; otherwise it starts at 0 and can only grow through an
    /// AddCharge ReGet.
    /// </summary>
    private int chargeValue;
    /// <summary>
    /// Decided from the battler's runtime type on each read; a null battler counts as not the
    /// player.
    /// </summary>
    private bool IsPlayer => battleController is PlayerController;
    public BuffData.UseType UseType => buffData.BuffUseType;
    public int HoldTurn => holdTurn;
    public int ChargeValue => chargeValue;

    public void SetUp(BuffData buff, BattleController targetController)
    {
        buffData = buff;
        holdTurn = buffData.HoldTurn;
        battleController = targetController;
        if (buff.RegetType == BuffData.ReGetType.AddCharge)
        {
            // The effect is cast to int, so an effect of 2.7 gives 2 charge.
            chargeValue = (int)buffData.BuffEffect;
        }
        UiEventNotificationCenter.I.Dispatch("OnBuffStateUpdateEvent", buff, battleController, holdTurn,
            chargeValue);
        if (IsPlayer)
        {
            UiEventNotificationCenter.I.AddEventListener("OnMyTurnEndEvent", ExcuteTurnEnd);
            UiEventNotificationCenter.I.AddEventListener("OnMyTurnStartPrepareEvent", ExcuteTurnStartPrepare);
        }
        else
        {
            UiEventNotificationCenter.I.AddEventListener("OnOpTurnEndEvent", ExcuteTurnEnd);
            UiEventNotificationCenter.I.AddEventListener("OnOpTurnStartPrepareEvent", ExcuteTurnStartPrepare);
        }
    }

    private void OnDestroy()
    {
        // This must pick the same event pair that SetUp subscribed, which holds only while
        // battleController is unchanged. If SetUp never ran, the null battler makes this remove
        // the opponent's listeners.
        if (IsPlayer)
        {
            UiEventNotificationCenter.I.RemoveEventListener("OnMyTurnEndEvent", ExcuteTurnEnd);
            UiEventNotificationCenter.I.RemoveEventListener("OnMyTurnStartPrepareEvent",
                ExcuteTurnStartPrepare);
        }
        else
        {
            UiEventNotificationCenter.I.RemoveEventListener("OnOpTurnEndEvent", ExcuteTurnEnd);
            UiEventNotificationCenter.I.RemoveEventListener("OnOpTurnStartPrepareEvent",
                ExcuteTurnStartPrepare);
        }
    }

    private void ExcuteTurnEnd(UiEventNotification notification)
    {
        // The tick effect is dispatched even when holdTurn is already 0, because counting down and
        // applying the effect are independent. Types not listed here change nothing but still
        // report their state below.
        switch (buffData.Type)
        {
            case BuffData.BuffType.Damage:
                if (holdTurn > 0)
                {
                    holdTurn--;
                }
                SkillValueData damageValue = new SkillValueData()
                {
                    Type = DamageType.Damage,
                    SkillElementType = ElementType.None,
                    TargetValue = (int)buffData.BuffEffect
                };
                // The effect is cast to int and sent as the amount, aimed at the buff's own
                // holder.
                UiEventNotificationCenter.I.Dispatch("OnDamageAttackedEvent", (int)buffData.BuffEffect, damageValue, battleController);

                break;
            case BuffData.BuffType.Shield:
                if (holdTurn > 0)
                {
                    holdTurn--;
                }
                SkillValueData shieldValue = new SkillValueData()
                {
                    Type = DamageType.Shield,
                    SkillElementType = ElementType.None,
                    TargetValue = (int)buffData.BuffEffect
                };
                UiEventNotificationCenter.I.Dispatch("OnDamageAttackedEvent", (int)buffData.BuffEffect, shieldValue, battleController);
                break;
            case BuffData.BuffType.Heal:
                if (holdTurn > 0)
                {
                    holdTurn--;
                }
                SkillValueData healValue = new SkillValueData()
                {
                    Type = DamageType.Heal,
                    SkillElementType = ElementType.None,
                    TargetValue = (int)buffData.BuffEffect
                };
                UiEventNotificationCenter.I.Dispatch("OnDamageAttackedEvent", (int)buffData.BuffEffect, healValue, battleController);
                break;
            case BuffData.BuffType.Reborn:
                
                // Reborn heals by its remaining turn count before counting down: holdTurn 3 heals
                // 3, then 2, then 1, then 0 on later turn ends.
                SkillValueData rebornHealValue = new SkillValueData()
                {
                    Type = DamageType.Heal,
                    SkillElementType = ElementType.None,
                    TargetValue = holdTurn
                };
                UiEventNotificationCenter.I.Dispatch("OnDamageAttackedEvent", holdTurn, rebornHealValue, battleController);
                if (holdTurn > 0)
                {
                    holdTurn--;
                }
                break;
            case BuffData.BuffType.BlockAttack:
                if (holdTurn > 0)
                {
                    holdTurn--;
                }
                break;
        }
        // Sent for every buff type, including those the switch ignores.
        UiEventNotificationCenter.I.Dispatch("OnBuffStateUpdateEvent", buffData, battleController, holdTurn
            , chargeValue);
    }

    private void ExcuteTurnStartPrepare(UiEventNotification notification)
    {
        switch (buffData.Type)
        {
            case BuffData.BuffType.DamageChange:
            case BuffData.BuffType.DamageChange_P:
            case BuffData.BuffType.ShieldGetChange:
            case BuffData.BuffType.ShieldGetChange_P:
            case BuffData.BuffType.TakeDamageChange:
            case BuffData.BuffType.TakeDamageChange_P:
            case BuffData.BuffType.CostRecover:
            case BuffData.BuffType.DoubleDamage:
            case BuffData.BuffType.DamageChangeShort:
            case BuffData.BuffType.ShieldGetChangeShort:
                // The effect fires while holdTurn is nonzero. With holdTurn 2 it fires on two turn
                // starts and stops on the third; a negative holdTurn never counts down, so it
                // fires every turn.
                if (holdTurn != 0)
                {
                    UiEventNotificationCenter.I.Dispatch("OnBuffEffectEvent"
                        , buffData.BuffEffect, buffData.Type, battleController);
                }

                if (holdTurn > 0)
                {
                    holdTurn -= 1;
                }

                break;
            case BuffData.BuffType.HpToDamage:
                // Uses no turns. On every turn start the stored charge is sent both as a
                // DamageChange modifier and as damage to the holder, and no state update is
                // dispatched.
                SkillValueData skillValueData = new SkillValueData()
                {
                    Type = DamageType.Damage,
                    SkillElementType = ElementType.None,
                    TargetValue = chargeValue
                };
                UiEventNotificationCenter.I.Dispatch("OnBuffEffectEvent"
                    , (float)chargeValue, BuffData.BuffType.DamageChange, battleController);
                UiEventNotificationCenter.I.Dispatch("OnDamageAttackedEvent", chargeValue, skillValueData, battleController);
                break;
        }
    }

    /// <summary>
    /// Returns the part of excuteValue the buff does not absorb. TimeDown and unlisted types absorb
    /// nothing, Passive absorbs everything, and Charge absorbs up to its stored charge.
    /// </summary>
    public int ExcuteByCharge(int excuteValue = 1)
    {
        switch (buffData.BuffUseType)
        {
            case BuffData.UseType.TimeDown:
                return excuteValue;
            case BuffData.UseType.Charge:
                // Charge 5 against 3 leaves 2 and returns 0. Charge 3 against 3 falls through,
                // returning 0 and leaving 0. Charge 2 against 5 returns 3.
                if (chargeValue > excuteValue)
                {
                    chargeValue -= excuteValue;
                    UiEventNotificationCenter.I.Dispatch(
                        "OnBuffStateUpdateEvent",
                        buffData,
                        battleController,
                        holdTurn, chargeValue);
                    return 0;
                }

                var retrunValue = excuteValue - chargeValue;
                chargeValue = 0;
                UiEventNotificationCenter.I.Dispatch(
                    "OnBuffStateUpdateEvent",
                    buffData,
                    battleController,
                    holdTurn, chargeValue);
                return retrunValue;
            case BuffData.UseType.Passive:
                return 0;
            default:
                return excuteValue;
        }
    }

    /// <summary>
    /// The reget rule, turn count and effect come from the passed data, which shadows the field;
    /// the stored buffData is kept and only the counters change.
    /// </summary>
    public void ReGet(BuffData buffData)
    {
        switch (buffData.RegetType)
        {
            case BuffData.ReGetType.None:
                // Returns before the state update, so nothing is dispatched.
                return;
            case BuffData.ReGetType.AddTurn:
                // With 2 turns left, re-getting a 3-turn buff gives 5. FreshTurn below resets to
                // the data's count instead.
                holdTurn += buffData.HoldTurn;
                break;
            case BuffData.ReGetType.AddCharge:
                chargeValue += (int)buffData.BuffEffect;
                break;
            case BuffData.ReGetType.FreshTurn:
                holdTurn = buffData.HoldTurn;
                break;
        }

        UiEventNotificationCenter.I.Dispatch("OnBuffStateUpdateEvent", buffData, battleController, holdTurn,
            chargeValue);
    }
}
