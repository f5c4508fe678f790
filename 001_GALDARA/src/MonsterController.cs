/*
 * Runs an opponent monster in battle. SetUp gives it a sprite, a random max HP at full health and
 * a first random skill, while OnInit hooks the opponent-turn, buff, skill and damage events that
 * OnDestroy unhooks. Attack picks targets for the queued skill; a coroutine then announces it,
 * runs the base attack and skill, and queues the next random skill. OnDamaged plays the hit, shows
 * the number and applies the base damage, and on the hit that kills the monster it triggers a Boom
 * blast and the death motion.
 */
using System;
using System.Collections;
using System.Linq;
using GALDARA.Jalvirio.Core;
using UnityEngine;

public class MonsterController : BattleController
{
    private MonsterData monsterData;
    /// <summary>
    /// Chosen in SetUp and again after each attack, and exposed through NextUseSkill as the skill
    /// this monster will use next.
    /// </summary>
    private SkillData nextUseSkill;
    /// <summary>
    /// Invoked on every use, so each attack or blast sees the monsters alive at that moment.
    /// </summary>
    private Func<MonsterController[]> aliveMonstersGetter;
    private Func<PlayerController> playerGetter;

    public SkillData NextUseSkill => nextUseSkill;


    private int currentHp;

    public override int CurrentHp
    {
        get => currentHp;

        protected set
        {
            currentHp = value;
        }
    }

    private int maxHp;

    public override int MaxHp => maxHp;

    public Rect TextureSize => monsterData.MonsterSprite.textureRect;

    protected override void OnInit()
    {
        base.OnInit();
        UiEventNotificationCenter.I.AddEventListener("OnOpTurnStartEvent", OnTurnStart);
        UiEventNotificationCenter.I.AddEventListener("OnBuffEffectEvent", OnBattleBuffEffect);
        UiEventNotificationCenter.I.AddEventListener("OnSkillAttackedEvent", OnAttacked);
        UiEventNotificationCenter.I.AddEventListener("OnDamageAttackedEvent", OnDamaged);
    }

    public void SetUp(MonsterData monsterData, Func<PlayerController> playerGetter,
        Func<MonsterController[]> aliveMonstersGetter)
    {
        this.monsterData = monsterData;
        this.aliveMonstersGetter = aliveMonstersGetter;
        this.playerGetter = playerGetter;
        spriteRenderer.sprite = monsterData.MonsterSprite;
        // Max HP is rolled once here, and CurrentHp starts equal to it.
        maxHp = monsterData.GetRandomHp();
        CurrentHp = MaxHp;
        nextUseSkill = monsterData.GetRandomSkill();
        UiEventNotificationCenter.I.Dispatch("OnMonsterBornEvent", this);
    }

    private void OnDestroy()
    {
        UiEventNotificationCenter.I.RemoveEventListener("OnOpTurnStartEvent", OnTurnStart);
        UiEventNotificationCenter.I.RemoveEventListener("OnBuffEffectEvent", OnBattleBuffEffect);
        UiEventNotificationCenter.I.RemoveEventListener("OnSkillAttackedEvent", OnAttacked);
        UiEventNotificationCenter.I.RemoveEventListener("OnDamageAttackedEvent", OnDamaged);
    }

    protected override void OnTurnStart(UiEventNotification notification)
    {
        base.OnTurnStart(notification);
        UiEventNotificationCenter.I.Dispatch("OnMonsterStateUpdateEvent", this);
    }

    public void Attack()
    {
        var skillData = nextUseSkill;
        BattleController[] targets;
        // 힐하는 스킬이라면 aliveMonsters 중 HP가 가장 적은 녀석
        if (skillData.DamageType == DamageType.Heal || skillData.DamageType == DamageType.Shield)
        {
            switch (skillData.Range)
            {
                case SkillRange.All:
                    // All-range support skills target every living monster.
                    targets = aliveMonstersGetter.Invoke().Select(t => t as BattleController).ToArray();
                    break;
                default:
                    // Otherwise the one with the lowest CurrentHp. OrderBy keeps list order on
                    // ties, and First throws if no monster is alive.
                    targets = new BattleController[]
                        { aliveMonstersGetter.Invoke().OrderBy(t => t.CurrentHp).First() };
                    break;
            }
        }
        else
        {
            // 그렇지 않은 경우 기본적으로 플레이어
            targets = new BattleController[] { playerGetter.Invoke() };
        }

        // Returns at once; the skill plays out in the coroutine.
        StartCoroutine(Attack(skillData, targets));
    }

    protected override IEnumerator Attack(SkillData skillData, BattleController[] skillTargets)
    {
        UiEventNotificationCenter.I.Dispatch("DisplaySkillMessageEvent", skillData.SkillName);
        yield return GameYielderManager.Get(0.5f);
        yield return base.Attack(skillData, skillTargets);
        // The base attack finishes before the skill effect runs, since each is waited on in turn.
        yield return base.DoSkill(skillData, skillTargets);
        // 공격 후 다음 스킬 랜덤 세팅
        nextUseSkill = monsterData.GetRandomSkill();
        // Sent after the new skill is chosen, so listeners already see the next skill.
        UiEventNotificationCenter.I.Dispatch("OnOpTurnSkillAttackEndEvent", this);
    }


    public override IEnumerator OnDamaged(int damage, SkillValueData skillValueData, bool playAttackedMotion,
        Action onComplete = null)
    {
        if (playAttackedMotion)
        {
            yield return PlayAttackedMotion(damage, skillValueData);
        }

        // Death hits and the int.MaxValue value show no damage number.
        if (skillValueData.Type != DamageType.Death && damage != int.MaxValue)
        {
            UiEventNotificationCenter.I.Dispatch("DisplayDamageEvent", damage, skillValueData.Type, this);
        }

        // Hits of one skill land while earlier ones still play their motion, so only the hit that
        // takes the monster from alive to dead reports the death.
        var wasAlive = IsAlive();
        yield return base.OnDamaged(damage, skillValueData, playAttackedMotion);

        UiEventNotificationCenter.I.Dispatch("OnMonsterStateUpdateEvent", this);

        if (wasAlive && CurrentHp == 0)
        {
            // 사망 
            if (HasBuff(BuffData.BuffType.Boom))
            {
                // A Boom monster deals its own MaxHp as fire damage to each monster the getter
                // returns. Each hit runs as a separate coroutine on that monster and is not waited
                // on.
                foreach (var monsterController in aliveMonstersGetter.Invoke())
                {
                    monsterController.StartCoroutine(monsterController.OnDamaged(MaxHp
                        , new SkillValueData()
                        {
                            Type = DamageType.Damage,
                            TargetValue = MaxHp,
                            SkillElementType = ElementType.Fire
                        }, true));
                }
            }

            // The death event goes out before the die motion plays.
            UiEventNotificationCenter.I.Dispatch("OnMonsterDieEvent", this);
            yield return PlayDieMotion();
        }

        // Called after the die motion when this hit kills the monster, otherwise right after the
        // state update.
        onComplete.InvokeIfNotNull();
    }

    public void OnClick()
    {
        // Passes this monster as the player's selected target.
        UiEventNotificationCenter.I.Dispatch("OnMyTurnMonsterSelectEvent", this);
    }
}
