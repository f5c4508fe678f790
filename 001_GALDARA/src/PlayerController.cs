/*
 * Drives the player side of a battle. HP and cost are read and written through the run's character
 * data in GameDataManager, and the controller reacts to battle and turn events dispatched by
 * UiEventNotificationCenter. Held item effects are applied at battle start, turn start, turn end
 * and battle end. Choosing a skill resolves its targets and re-dispatches a target event, and
 * receiving the targets starts the attack coroutine, which ends by dispatching an attack-end
 * event. SetUp must supply the alive-monster getter before any item effect or targeting step that
 * needs monsters.
 */
using DG.Tweening;
using System;
using System.Collections;
using GALDARA.Jalvirio.Core;
using UnityEngine;

public class PlayerController : BattleController
{
    /// <summary>
    /// Supplied by SetUp. Every monster-targeting path calls it fresh, so only monsters alive at
    /// that moment are hit or buffed.
    /// </summary>
    private Func<MonsterController[]> aliveMonstersGetter;

    /// <summary>
    /// Set when a skill is chosen and read later when the target arrives, because selection and
    /// targeting come from two separate events.
    /// </summary>
    private SkillData selectedNextSkill;

    private const float MOVE_SPEED = 6;

    /// <summary>
    /// Turn cost adds the item-driven CostRecover on top of the fixed cost. For example, Cost 3
    /// with CostRecover 2 gives 5, while the maximum stays at 3.
    /// </summary>
    public int FixedCost { get; protected set; }
    public int CurrentTurnMaxCost => FixedCost;
    public int CurrentTurnCost => FixedCost + additionParam.CostRecover;

    /// <summary>
    /// Bound in OnInit to the character data's item checks. Until then, HasItem returns false
    /// through the null-conditional fallback.
    /// </summary>
    private Func<ItemEffectTarget, bool> itemEffectChecker;
    private Func<ItemEffectTarget, float, bool> itemEffectValueChecker;
    private bool isBossBattle;

    public override bool HasItem(ItemEffectTarget itemEffectTarget)
    {
        return itemEffectChecker?.InvokeIfNotNull(itemEffectTarget) ?? default;
    }

    public override bool HasItem(ItemEffectTarget itemEffectTarget, float value)
    {
        return itemEffectValueChecker?.InvokeIfNotNull(itemEffectTarget, value) ?? default;
    }

    /// <summary>
    /// HP lives in the shared character data rather than in this component, so damage taken here
    /// carries over from one battle to the next.
    /// </summary>
    public override int CurrentHp
    {
        get
        {
            return GameDataManager.I.Player.IngameData.CharaData.CurrentHp;
        }
        protected set
        {
            GameDataManager.I.Player.IngameData.CharaData.CurrentHp = value;
        }
    }


    public override int MaxHp => GameDataManager.I.Player.IngameData.CharaData.Hp;

    /// <summary>
    /// True only while the OneMore buff is active and no attack has finished yet this turn.
    /// </summary>
    public bool IsFreeSkillUseCountState => HasBuff(BuffData.BuffType.OneMore) && isFirstSkillPerTurn;

    /// <summary>
    /// isFirstTurn gates the one-time battle-start item effects. isFirstSkillPerTurn is reset at
    /// each turn start and cleared after each attack finishes.
    /// </summary>
    bool isFirstTurn = true;
    bool isFirstSkillPerTurn = true;
    #region Calls from Unity
    protected override void OnInit()
    {
        // Without run data nothing is bound, no listener is added and base.OnInit is skipped.
        if (GameDataManager.I.Player.IngameData == null)
        {
            return;
        }
        // Copies the stored HP onto itself through the property.
        CurrentHp = GameDataManager.I.Player.IngameData.CharaData.CurrentHp;
        FixedCost = GameDataManager.I.Player.IngameData.CharaData.Cost;
        itemEffectChecker = GameDataManager.I.Player.IngameData.CharaData.HasTargetEffectItem;
        itemEffectValueChecker = GameDataManager.I.Player.IngameData.CharaData.HasTargetEffectItemValue;
        isBossBattle = GameDataManager.I.Player.IngameData.CurrentStage.StageType == StageDataBase.StageType.MonsterBoss;
        // Every listener added here is removed again in OnDestroy under the same event name.
        UiEventNotificationCenter.I.AddEventListener("OnBattleEndEvent", OnBattleEnd);
        UiEventNotificationCenter.I.AddEventListener("OnMyTurnStartEvent", OnTurnStart);
        UiEventNotificationCenter.I.AddEventListener("OnMyTurnEndEvent", OnTurnEnd);
        UiEventNotificationCenter.I.AddEventListener("OnBuffEffectEvent", OnBattleBuffEffect);
        UiEventNotificationCenter.I.AddEventListener("OnSkillAttackedEvent", OnAttacked);
        UiEventNotificationCenter.I.AddEventListener("OnDamageAttackedEvent", OnDamaged);
        UiEventNotificationCenter.I.AddEventListener("OnMyTurnSkillSelectedEvent", OnMySkillSelected);
        UiEventNotificationCenter.I.AddEventListener("OnMyTurnMonsterSelectedEvent", OnTargetSelected);
        base.OnInit();
    }

    public void SetUp(Func<MonsterController[]> aliveMonstersGetter)
    {
        // Stores the getter and pushes an initial player-state update to the UI.
        this.aliveMonstersGetter = aliveMonstersGetter;
        UiEventNotificationCenter.I.Dispatch("OnPlayerStateUpdateEvent", new object[] { this }, null);
    }

    private void OnDestroy()
    {
        // Saving and returning to the title drops the player data before the run scene goes.
        if (GameDataManager.I.Player?.IngameData == null)
        {
            return;
        }
        UiEventNotificationCenter.I.RemoveEventListener("OnBattleEndEvent", OnBattleEnd);
        UiEventNotificationCenter.I.RemoveEventListener("OnMyTurnStartEvent", OnTurnStart);
        UiEventNotificationCenter.I.RemoveEventListener("OnMyTurnEndEvent", OnTurnEnd);
        UiEventNotificationCenter.I.RemoveEventListener("OnBuffEffectEvent", OnBattleBuffEffect);
        UiEventNotificationCenter.I.RemoveEventListener("OnSkillAttackedEvent", OnAttacked);
        UiEventNotificationCenter.I.RemoveEventListener("OnDamageAttackedEvent", OnDamaged);
        UiEventNotificationCenter.I.RemoveEventListener("OnMyTurnSkillSelectedEvent", OnMySkillSelected);
        UiEventNotificationCenter.I.RemoveEventListener("OnMyTurnMonsterSelectedEvent", OnTargetSelected);
    }
    #endregion

    #region ItemEffect
    /// <summary>
    /// Applies one item effect. Buff sends a positive buff to the player and a negative one to
    /// every alive monster. Attack damages all alive monsters at once and waits for each to report
    /// back. HealHp and HealBlock go through OnDamaged as Heal and Shield, and HealCost raises this
    /// turn's cost. ShopSell and None do nothing here. appleBuffEffect is passed on to AddBuff.
    /// </summary>
    IEnumerator ApplyItemEffect(ItemData.ItemEffect itemEffect, bool appleBuffEffect = true)
    {
        switch (itemEffect.EffectTarget)
        {
            case ItemEffectTarget.Buff:
                GameDataManager.I.TryGetBuff((int)itemEffect.EffectValue, out var targetBuff);
                if (targetBuff != null)
                {
                    if (targetBuff.IsPositive)
                    {
                        AddBuff(targetBuff, appleBuffEffect);
                    }
                    else
                    {
                        aliveMonstersGetter().For(t => t.AddBuff(targetBuff, appleBuffEffect));
                    }
                }
                break;
            case ItemEffectTarget.SelfBuff:
                GameDataManager.I.TryGetBuff((int)itemEffect.EffectValue, out var targetSelfBuff);
                if (targetSelfBuff != null)
                {
                    AddBuff(targetSelfBuff, appleBuffEffect);
                }
                break;
            case ItemEffectTarget.HealHp:
                yield return OnDamaged((int)itemEffect.EffectValue, new SkillValueData() { Type = DamageType.Heal, TargetValue = (int)itemEffect.EffectValue, SkillElementType = ElementType.Light }, true);
                break;
            case ItemEffectTarget.HealCost:
                additionParam.CostRecover += (int)itemEffect.EffectValue;
                break;
            case ItemEffectTarget.Attack:
                var monsters = aliveMonstersGetter();
                var monsterCount = monsters.Length;
                int monsterAttackedCount = 0;
                // Each monster runs its own damage coroutine and increments the counter when it
                // finishes. With no alive monsters the count is 0, so the wait ends at once.
                monsters.For(t => t.StartCoroutine(t.OnDamaged((int)itemEffect.EffectValue, new SkillValueData() { Type = DamageType.Damage, TargetValue = (int)itemEffect.EffectValue, SkillElementType = ElementType.None }, true, () => monsterAttackedCount++)));
                yield return new WaitUntil(() => monsterAttackedCount == monsterCount);
                break;
            case ItemEffectTarget.HealBlock:
                yield return OnDamaged((int)itemEffect.EffectValue, new SkillValueData() { Type = DamageType.Shield, TargetValue = (int)itemEffect.EffectValue, SkillElementType = ElementType.None }, true);
                break;
            case ItemEffectTarget.EnemyBuff:
                GameDataManager.I.TryGetBuff((int)itemEffect.EffectValue, out var targetMonsterBuff);
                if (targetMonsterBuff != null)
                {
                    var monstersForBuff = aliveMonstersGetter();
                    monstersForBuff.For(t => t.AddBuff(targetMonsterBuff, appleBuffEffect));
                }
                break;
            case ItemEffectTarget.ShopSell:
                break;
            case ItemEffectTarget.None:
                break;
            default:
                break;
        }
    }

    private IEnumerator OnBattleStart()
    {
        yield return PlayBattleStartDirection();
    }

    private IEnumerator PlayBattleStartDirection()
    {
        // Effects run one after another, each waiting for the previous one, with the buff-effect
        // flag off. An item with both kinds of effect applies both in a boss battle.
        for (int i = 0; i < GameDataManager.I.Player.IngameData.CharaData.HoldItemDatas.Length; i++)
        {
            var itemData = GameDataManager.I.Player.IngameData.CharaData.HoldItemDatas[i];
            foreach (var itemEffect in itemData.ItemEffects)
            {
                if (itemEffect.EffectType == ItemEffectType.BattleStart)
                {
                    yield return ApplyItemEffect(itemEffect, false);
                }
                if (itemEffect.EffectType == ItemEffectType.BossBattleStart && isBossBattle)
                {
                    yield return ApplyItemEffect(itemEffect, false);
                }
            }
        }
    }

    void OnBattleEnd(UiEventNotification notification)
    {
        // Triggered by the battle-end event. It runs the end-of-battle item effects and then
        // routes to stage clear or to the result event.
        StartCoroutine(PlayBattleEndDirection());
    }

    private IEnumerator PlayBattleEndDirection()
    {
        for (int i = 0; i < GameDataManager.I.Player.IngameData.CharaData.HoldItemDatas.Length; i++)
        {
            var itemData = GameDataManager.I.Player.IngameData.CharaData.HoldItemDatas[i];
            foreach (var itemEffect in itemData.ItemEffects)
            {
                if (itemEffect.EffectType != ItemEffectType.BattleEnd)
                {
                    continue;
                }
                yield return ApplyItemEffect(itemEffect);
            }
        }
        // Writes HP back after end-of-battle effects, such as healing, have been applied.
        GameDataManager.I.Player.IngameData.CharaData.CurrentHp = CurrentHp;
        // The stage-clear event fires only when the current stage is finished and map progress has
        // reached Three. Every other battle end dispatches the result event.
        if (GameDataManager.I.Player.IngameData.CurrentStageIsEnd && GameDataManager.I.Player.IngameData.CurrentProgress == MapProgress.Three)
        {
            UiEventNotificationCenter.I.Dispatch("OnStageClearEvent");
        }
        else
        {
            UiEventNotificationCenter.I.Dispatch("OnToResultEvent");
        }
    }

    protected override void OnTurnStart(UiEventNotification notification)
    {
        // Pushes a player-state update right away, then runs the item-driven part of the turn
        // start as a coroutine.
        base.OnTurnStart(notification);
        UiEventNotificationCenter.I.Dispatch("OnPlayerStateUpdateEvent", new object[] { this });
        StartCoroutine(OnTurnStartAsync(notification));
    }
    protected IEnumerator OnTurnStartAsync(UiEventNotification notification)
    {
        // Battle-start effects run once, on the first turn only, before that turn's turn-start
        // effects.
        if (isFirstTurn)
        {
            yield return OnBattleStart();
            isFirstTurn = false;
        }
        isFirstSkillPerTurn = true;
        // The first action in the notification, if there is one, is called after the turn-start
        // item effects finish.
        var onComplete = notification.actionArray.Length > 0 ? notification.actionArray[0] : null;
        yield return PlayTurnStartDirection(() => onComplete?.InvokeIfNotNull());
    }

    private IEnumerator PlayTurnStartDirection(Action onComplete)
    {
        for (int i = 0; i < GameDataManager.I.Player.IngameData.CharaData.HoldItemDatas.Length; i++)
        {
            var itemData = GameDataManager.I.Player.IngameData.CharaData.HoldItemDatas[i];
            foreach (var itemEffect in itemData.ItemEffects)
            {
                if (itemEffect.EffectType != ItemEffectType.EveryBattleTurnStart)
                {
                    continue;
                }
                yield return ApplyItemEffect(itemEffect, false);
            }
        }
        onComplete?.InvokeIfNotNull();
    }
    #endregion

    #region Turn
    void OnTurnEnd(UiEventNotification notification)
    {
        StartCoroutine(PlayTurnEndDirection());
    }

    /// <summary>
    /// Turn-end effects apply in item order. Unlike at turn start, buff effects here keep the
    /// default flag of true.
    /// </summary>
    private IEnumerator PlayTurnEndDirection()
    {
        for (int i = 0; i < GameDataManager.I.Player.IngameData.CharaData.HoldItemDatas.Length; i++)
        {
            var itemData = GameDataManager.I.Player.IngameData.CharaData.HoldItemDatas[i];
            foreach (var itemEffect in itemData.ItemEffects)
            {
                if (itemEffect.EffectType != ItemEffectType.EveryBattleTurnEnd)
                {
                    continue;
                }
                yield return ApplyItemEffect(itemEffect);
            }
        }
    }


    /// <summary>
    /// Resolves targets in priority order. Heal and shield skills target the player. A zero-cost
    /// skill under ChangeRangeToAllCostZero, a ChangeRangeToAll buff whose ExcuteByCharge returns
    /// 0, or an All-range skill targets every alive monster, and these paths skip the UI by firing
    /// the target event directly. Any other skill starts manual monster selection.
    /// </summary>
    void OnMySkillSelected(UiEventNotification notification)
    {
        if (notification == null || notification.args == null || notification.args.Length < 1 || !(notification.args[0] is SkillData skillData))
        {
            return;
        }
        selectedNextSkill = skillData;

        if (skillData.DamageType == DamageType.Heal || skillData.DamageType == DamageType.Shield)
        {
            UiEventNotificationCenter.I.Dispatch("OnMyTurnMonsterSelectedEvent", new object[] { this });
            return;
        }
        if (HasBuff(BuffData.BuffType.ChangeRangeToAllCostZero) && skillData.NeedCost == 0)
        {
            UiEventNotificationCenter.I.Dispatch("OnMyTurnMonsterSelectedEvent", new object[] { aliveMonstersGetter() });
            return;
        }
        // ExcuteByCharge is called only when the earlier checks did not return, so heal, shield
        // and zero-cost skills under the buff never reach it.
        if (buffDic.TryGetValue(BuffData.BuffType.ChangeRangeToAll, out var buff) && buff.ExcuteByCharge() == 0)
        {
            UiEventNotificationCenter.I.Dispatch("OnMyTurnMonsterSelectedEvent", new object[] { aliveMonstersGetter() });
            return;
        }
        if (skillData.Range == SkillRange.All)
        {
            UiEventNotificationCenter.I.Dispatch("OnMyTurnMonsterSelectedEvent", new object[] { aliveMonstersGetter() });
            return;
        }

        UiEventNotificationCenter.I.Dispatch("OnMyTurnMonsterSelectStartEvent", new object[] { aliveMonstersGetter() });
    }

    void OnTargetSelected(UiEventNotification notification)
    {
        // Needs at least one argument. It can be an array of targets or a single controller; a
        // self-targeted heal arrives as the player itself and is wrapped in a one-element array.
        if (notification == null || notification.args == null || notification.args.Length < 1)
        {
            return;
        }

        var attackCount = 1;
        // FirstSkillTwice doubles only the first skill of a turn, setting attackCount to 2.
        if (HasBuff(BuffData.BuffType.FirstSkillTwice) && isFirstSkillPerTurn)
        {
            attackCount = 2;
        }

        if (notification.args[0] is BattleController[] targets)
        {
            StartCoroutine(Attack(attackCount, selectedNextSkill, targets));
        }
        if (notification.args[0] is BattleController target)
        {
            StartCoroutine(Attack(attackCount, selectedNextSkill, new BattleController[] { target }));
        }
        // Input is disabled here and reset at the end of each attack.
        GameInputManager.I.SetInputEnable(false);
    }
    #endregion

    #region Skill
    /// <summary>
    /// Runs the attack attackCount times in sequence. By the second run, isFirstSkillPerTurn is
    /// already false.
    /// </summary>
    IEnumerator Attack(int attackCount, SkillData skillData, BattleController[] skillTargets)
    {
        for (int i = 0; i < attackCount; i++)
        {
            yield return Attack(selectedNextSkill, skillTargets);
        }
    }
    protected override IEnumerator Attack(SkillData skillData, BattleController[] skillTargets)
    {
        // The base attack runs first, then the skill itself. The first-skill flag is cleared only
        // after both have finished.
        yield return base.Attack(skillData, skillTargets);
        yield return DoSkill(skillData, skillTargets);
        isFirstSkillPerTurn = false; 
        // Waits on GameYielderManager.Get(1) before resetting input and announcing that the attack
        // has ended.
        yield return GameYielderManager.Get(1);
        GameInputManager.I.ResetInput();
        UiEventNotificationCenter.I.Dispatch("OnMyTurnSkillAttackEndEvent");
    }
    #endregion

    #region DataSet Method
    /// <summary>
    /// The motion plays before the number appears. base.OnDamaged then applies the value, the UI is
    /// refreshed, and an HP of 0 triggers the death event and motion. onComplete is not passed to
    /// the base; it runs only after all of this, including the death motion.
    /// </summary>
    public override IEnumerator OnDamaged(int damage, SkillValueData skillValueData, bool playAttackedMotion, Action onComplete = null)
    {
        // Play Attacked Motion
        if (playAttackedMotion)
        {
            yield return PlayAttackedMotion(damage, skillValueData);
        }

        // Display Damage
        if (skillValueData.Type != DamageType.None)
        {
            UiEventNotificationCenter.I.Dispatch("DisplayDamageEvent", new object[] { damage, skillValueData.Type, this });
        }
        // Invoke Logic
        yield return base.OnDamaged(damage, skillValueData, playAttackedMotion);

        UiEventNotificationCenter.I.Dispatch("OnPlayerStateUpdateEvent", new object[] { this });
        if (CurrentHp == 0)
        {
            UiEventNotificationCenter.I.Dispatch("OnPlayerDieEvent", new object[] { this });
            yield return PlayDieMotion();
        }
        onComplete?.InvokeIfNotNull();
    }
    #endregion

    #region Move
    /// <summary>
    /// Moves at a fixed 6 units per second, so a distance of 3 takes 0.5 seconds. The distance uses
    /// Vector2, which ignores z. Speed is -1 while moving and 0 on arrival, just before onComplete
    /// runs.
    /// </summary>
    public void Move(Vector3 from, Vector3 to, Action onComplete)
    {
        transform.SetPosition(from);
        var distance = Vector2.Distance(from, to);
        var time = distance / MOVE_SPEED;
        AnimatorUnit.SetFloat("Speed", -1);
        transform.DOMove(to, time).SetEase(Ease.Linear).OnComplete(()=>
        {
            AnimatorUnit.SetFloat("Speed", 0);
            onComplete?.InvokeIfNotNull();
        });
    }
    #endregion
}
