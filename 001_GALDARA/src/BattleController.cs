/*
 * Abstract base for a battle participant that holds HP, shield, a per-type buff table and per-turn
 * stat modifiers, and carries out skills through UI notifications. A skill plays its motion and
 * sound in Attack, then DoSkill works out the values and dispatches one "OnSkillAttackedEvent" per
 * hit and target through UiEventNotificationCenter, passing the user and the target as arguments.
 * OnAttacked ignores events meant for another target, or arriving when this unit has no HP. For
 * the rest it converts the value with this unit's modifiers, adds any carried buffs and starts the
 * OnDamaged coroutine, which moves HP and shield and clamps HP into 0..MaxHp. Buffs write into
 * additionParam through EffectBuff, and OnTurnStart clears additionParam and, unless Fortress is
 * held, the shield.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using GALDARA.Jalvirio.Core;

/// <summary>
/// バトル中の攻撃制御 witreUI
/// Playerを動かさないと動かない
/// </summary>
public abstract class BattleController : AnimatorGameObject
{
    /// <summary>
    /// Running totals of buff modifiers for the current turn, filled by EffectBuff and read by
    /// GetTotalDamage, GetResultDamageValue and GetTotalShield.
    /// </summary>
    public class AdditionParam
    {
        public int CostRecover;
        
        /// <summary>
        /// Plain fields are whole-number additions; each _P field is a fraction of the base value,
        /// so 0.5 adds half of the base again.
        /// </summary>
        public int DamageChange;
        public float DamageChange_P;
        
        public int TakeDamageChange;
        public float TakeDamageChange_P;

        public int ShieldGetChange;
        public float ShieldGetChange_P;
    }

    /// <summary>
    /// 表示用NPCのスプライトレンダラ
    /// </summary>
    [SerializeField] protected SpriteRenderer spriteRenderer;

    /// <summary>
    /// 現在のHP総量
    /// </summary>
    public abstract int CurrentHp { get; protected set; }

    /// <summary>
    /// 最大HP
    /// </summary>
    public abstract int MaxHp { get; }

    /// <summary>
    /// 現在の保護値
    /// </summary>
    public int CurrentShield { get; protected set; }

    /// <summary>
    /// Replaced with a fresh instance in OnTurnStart, so modifiers added through EffectBuff only
    /// last until the next turn start.
    /// </summary>
    public AdditionParam additionParam = new AdditionParam();

    /// <summary>
    /// 引数で指定したバフを持っているか取得
    /// </summary>
    /// <returns></returns>
    public bool HasBuff(BuffData.BuffType buffType)
    {
        // A missing key gives false. A Passive buff counts whenever present, a TimeDown buff only
        // while HoldTurn is nonzero, and a Charge buff only while ChargeValue is nonzero; any
        // other UseType gives false.
        if (buffDic.ContainsKey(buffType))
        {
            if (buffDic[buffType].UseType == BuffData.UseType.Passive)
            {
                return true;
            }

            if (buffDic[buffType].UseType == BuffData.UseType.TimeDown && buffDic[buffType].HoldTurn != 0)
            {
                return true;
            }

            if (buffDic[buffType].UseType == BuffData.UseType.Charge && buffDic[buffType].ChargeValue != 0)
            {
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// 引数で指定したバフを持っているか取得
    /// </summary>
    /// <returns></returns>
    public virtual bool HasItem(ItemEffectTarget itemEffectTarget)
    {
        // In this class no item is ever held, so every HasItem check in DoSkill and AddBuff fails
        // unless a subclass overrides these.
        return false;
    }
    
    public virtual bool HasItem(ItemEffectTarget itemEffectTarget, float value)
    {
        return false;
    }

    /// <summary>
    /// 生存状態かどうか
    /// </summary>
    public bool IsAlive()
    {
        // Zero or negative HP counts as dead; OnDamaged clamps HP to 0, so in practice the check
        // is against 0.
        if (CurrentHp <= 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 攻撃 制御
    /// </summary>
    /// <param name="skillData">攻撃情報</param>
    /// <param name="skillTargets">ターゲット</param>
    /// <returns></returns>
    protected virtual IEnumerator Attack(SkillData skillData, BattleController[] skillTargets)
    {
        // The sound plays only after the attack motion has finished, since PlayAttackMotion is
        // awaited first.
        yield return PlayAttackMotion(skillData);
        PlayAttackSE(skillData);
    }

    /// <summary>
    /// スキルのSE
    /// </summary>
    void PlayAttackSE(SkillData skillData)
    {
        // Damage skills pick a sound by element, heal and shield have one sound each, and a
        // DamageType with no case here (such as Death) plays nothing.
        switch (skillData.DamageType)
        {
            case DamageType.Damage:
                switch (skillData.ElementType)
                {
                    case ElementType.None:
                        GameSoundManager.I.PlaySE(GameSetting.Sound.Audio_ID.Battle_None, 1f, 1f);
                        break;
                    case ElementType.Fire:
                        GameSoundManager.I.PlaySE(GameSetting.Sound.Audio_ID.Battle_Fire, 1f, 1f);
                        break;
                    case ElementType.Water:
                        GameSoundManager.I.PlaySE(GameSetting.Sound.Audio_ID.Battle_Water, 1f, 1f);
                        break;
                    case ElementType.Wind:
                        GameSoundManager.I.PlaySE(GameSetting.Sound.Audio_ID.Battle_Wind, 1f, 1f);
                        break;
                    case ElementType.Light:
                        GameSoundManager.I.PlaySE(GameSetting.Sound.Audio_ID.Battle_Light, 1f, 1f);
                        break;
                    case ElementType.Dark:
                        GameSoundManager.I.PlaySE(GameSetting.Sound.Audio_ID.Battle_Dark, 1f, 1f);
                        break;
                }

                break;

            case DamageType.Heal:
                GameSoundManager.I.PlaySE(GameSetting.Sound.Audio_ID.Battle_Heal, 1f, 1f);
                break;

            case DamageType.Shield:
                GameSoundManager.I.PlaySE(GameSetting.Sound.Audio_ID.Battle_Block, 1f, 1f);
                break;
            
            case DamageType.None:
                // The buff sound depends only on the first buff id: a positive buff plays the buff
                // sound, anything else the debuff sound.
                if (skillData.BuffIds != null && skillData.BuffIds.Length > 0)
                {
                    BuffData buffData;
                    GameDataManager.I.TryGetBuff(skillData.BuffIds[0], out buffData);
                    
                    if (buffData.IsPositive)
                    {
                        GameSoundManager.I.PlaySE(GameSetting.Sound.Audio_ID.Battle_Buff, 1f, 1f);
                    }
                    else
                    {
                        GameSoundManager.I.PlaySE(GameSetting.Sound.Audio_ID.Battle_Debuff, 1f, 1f);
                    }
                }

                // DeathByHpBelow skills are typed None, so they get the neutral attack sound here
                // as well as any buff sound above.
                if (skillData.AdditionEffect == SkillAddtionEffect.DeathByHpBelow)
                {
                    GameSoundManager.I.PlaySE(GameSetting.Sound.Audio_ID.Battle_None, 1f, 1f);
                }
                break;
        }
    }

    /// <summary>
    /// スキルの効果を制御
    /// ここで攻撃を発生させます。
    /// 内部で他の関数を呼ぶようにします。
    /// 状態異常付与や攻撃追加はここで実行してください。
    /// </summary>
    /// <param name="skillData"></param>
    /// <param name="skillTargets"></param>
    /// <returns></returns>
    protected virtual IEnumerator DoSkill(SkillData skillData, BattleController[] skillTargets)
    {
        // スキルが実行する行動を設定（自己バフ、攻撃、回復など）
        if (skillData.IsSummonSkill)
        {
            // A summon skill only announces the summon id and ends here; no damage, heal, shield
            // or buff is dispatched.
            UiEventNotificationCenter.I.Dispatch("OnSummonInvokedEvent", new object[] { skillData.GetSummonId });
            yield break;
        }

        SkillValueData[] skillValueDatas = SkillValueData.GetSkillValueData(skillData);
        // Null when the skill has no Damage entry; the later damage loop is skipped in that case
        // unless DeathByHpBelow supplies one below.
        SkillValueData damageSkillValue = skillValueDatas.Find(t => t.Type == DamageType.Damage);

        // Number of hit rounds; each round hits every target once.
        int damageCount = skillData.DamageCount;
        
        switch (skillData.AdditionEffect)
        {
            case SkillAddtionEffect.None:
                break;
            case SkillAddtionEffect.AttackSelf:
                float targetValue;
                if (float.TryParse(skillData.AdditionEffectParam, out targetValue))
                {
                    // Self damage is a fraction of current HP rounded up, e.g. HP 50 with
                    // parameter 0.3 costs ceil(15.0) = 15. If the parameter does not parse,
                    // nothing happens.
                    int damage = Mathf.CeilToInt(CurrentHp * targetValue);
                    
                    // Awaited, so HP has already changed when the death check below runs; passing
                    // false asks for no hit motion.
                    yield return OnDamaged(damage, new SkillValueData()
                    {
                        Type = DamageType.Damage,
                        TargetValue = damage,
                        SkillElementType = ElementType.None,
                        BuffDatas = null,
                    }, false);

                    // 死んでたら処理しない
                    if (CurrentHp == 0)
                    {
                        // A user killed by its own cost skips every effect of the skill.
                        yield break;
                    }
                }
                break;
            case SkillAddtionEffect.AllCostAttackATK:
                // TargetValue is recomputed by GetTotalDamage further down, which applies the
                // NeedCost multiplier itself for this effect.
                damageSkillValue.TargetValue = damageSkillValue.TargetValue * skillData.NeedCost;
                break;
            case SkillAddtionEffect.AllCostAttackCount:
                // Multiplies the hit rounds by the cost, e.g. 2 hits with cost 3 gives 6 rounds.
                damageCount = damageCount * skillData.NeedCost;
                break;
            // Supplies a damage entry even for skills without one, so the per-target loop below
            // runs and can turn each hit into Death or None.
            case SkillAddtionEffect.DeathByHpBelow:
                // ダメージはうけない
                damageSkillValue = new SkillValueData()
                {
                    BuffDatas = new BuffData[]{},
                    SkillElementType = ElementType.None,
                    Type = DamageType.Damage,
                    TargetValue = 0,
                };
                break;
        }

        if (damageSkillValue != null) // スキルにダメージが存在するなら実行
        {
            // Overwrites whatever the skill data held with the user's full outgoing damage, buffs
            // and DamageChangeCharge included.
            damageSkillValue.TargetValue = GetTotalDamage(skillData);

            // ダメージ加算の充電状態の確認
            if (buffDic.TryGetValue(BuffData.BuffType.DamageChangeCharge, out var bc))
            {
                // Called after GetTotalDamage has read ChargeValue, so the charge already counts
                // toward this skill's damage.
                bc.ExcuteByCharge(bc.ChargeValue);
            }

            if (HasItem(ItemEffectTarget.CostTwoDoTwice))
            {
                // With the CostTwoDoTwice item only a skill costing exactly 2 gets double the
                // rounds, e.g. 3 rounds become 6.
                if (skillData.NeedCost == 2)
                {
                    damageCount *= 2;
                }
            }

            // An instant-death check is made at most once per target, whatever the hit count or
            // item bonus.
            if (skillData.AdditionEffect == SkillAddtionEffect.DeathByHpBelow && damageCount > 1)
            {
                damageCount = 1;
            }
            
            // AOE判定
            for (int i = 0; i < damageCount; i++)
            {
                // A fresh copy per target, so changing Type for one target does not leak into the
                // next target or round.
                for (int j = 0; j < skillTargets.Length; j++)
                {
                    // 必要な分だけ攻撃
                    var uiEventNotificationArgs = new SkillValueData()
                    {
                        BuffDatas = damageSkillValue.BuffDatas,
                        TargetValue = damageSkillValue.TargetValue,
                        SkillElementType = damageSkillValue.SkillElementType,
                        Type = damageSkillValue.Type,
                    };
                    
                    // The HP threshold is compared per target at dispatch time: a target at or
                    // below it gets Death, others get None. If the parameter does not parse, the
                    // hit stays an ordinary Damage hit.
                    if (skillData.AdditionEffect == SkillAddtionEffect.DeathByHpBelow)
                    {
                        int hpvalue;
                        if (int.TryParse(skillData.AdditionEffectParam, out hpvalue))
                        {
                            if (skillTargets[j].CurrentHp <= hpvalue)
                            {
                                uiEventNotificationArgs.Type = DamageType.Death;
                            }
                            else
                            {
                                uiEventNotificationArgs.Type = DamageType.None;
                            }
                        }
                    }
                    UiEventNotificationCenter.I.Dispatch("OnSkillAttackedEvent", new object[] { uiEventNotificationArgs, this, skillTargets[j] });
                }

                // The 0.1 s pause comes between rounds, not between targets within a round.
                yield return GameYielderManager.Get(0.1f);
            }
        }

        // A heal or shield skill goes to its targets (a monster's chosen allies, the player itself);
        // heal and shield that come with damage go to the user.
        var supportTargets = skillData.DamageType == DamageType.Heal || skillData.DamageType == DamageType.Shield ? skillTargets : new BattleController[] { this };

        // 回復系
        SkillValueData healSkillValue = skillValueDatas.Find(t => t.Type == DamageType.Heal);
        // Heal uses the value from the skill data as is; no healing modifier is applied.
        if (healSkillValue != null) // スキルに回復が存在するなら実行
        {
            for (int i = 0; i < supportTargets.Length; i++)
            {
                UiEventNotificationCenter.I.Dispatch("OnSkillAttackedEvent", new object[] { healSkillValue, this, supportTargets[i] });
            }
        }

        // 守備
        SkillValueData guardSkillValue = skillValueDatas.Find(t => t.Type == DamageType.Shield);
        if (guardSkillValue != null) // スキルに守備が存在するなら実行
        {
            // 守備加算を追加
            int totalValue = GetTotalShield(guardSkillValue);
            // The shield value is raised by the user's own ShieldGetChange bonuses before it is
            // sent to any target.
            guardSkillValue.TargetValue = totalValue;

            for (int i = 0; i < supportTargets.Length; i++)
            {
                UiEventNotificationCenter.I.Dispatch("OnSkillAttackedEvent", new object[] { guardSkillValue, this, supportTargets[i] });
            }
        }

        // それ以外
        SkillValueData noneSkillValue = skillValueDatas.Find(t => t.Type == DamageType.None);
        // Only the first buff decides the target side: a positive first buff sends the whole entry
        // to the user, otherwise to every skill target.
        if (noneSkillValue != null && noneSkillValue.BuffDatas.Length > 0 )
        {
            // ステータスアップ等々の処理
            // 自分のステータスアップは自分に
            if (noneSkillValue.BuffDatas[0].IsPositive)
            {
                UiEventNotificationCenter.I.Dispatch("OnSkillAttackedEvent", new object[] { noneSkillValue, this, this });
            }
            else
            {
                for (int i = 0; i < skillTargets.Length; i++)
                {
                    UiEventNotificationCenter.I.Dispatch("OnSkillAttackedEvent", new object[] { noneSkillValue, this, skillTargets[i] });
                }
            }
        }
    }

    /// <summary>
    /// 攻撃時モーション再生
    /// </summary>
    protected virtual IEnumerator PlayAttackMotion(SkillData skillData)
    {
        // A null skill skips the motion, so Attack goes straight to the sound.
        if (skillData == null)
        {
            yield break;
        }
        
        // アニメーションを再生
        var attackMotionName = "Atk";
        PlayAnimation(attackMotionName);
        // One frame passes so the animator has entered "Atk" before the end check starts.
        yield return null;
        // 攻撃モーションの終了を待つ
        yield return new WaitUntil(() => IsAnimatorStatePlayOver(attackMotionName, 0.9f));
    }

    /// <summary>
    /// ターン開始時 メッセージ通知で呼ばれる
    /// バトル管理クラスにより呼ばれる
    /// </summary>
    /// <param name="notification"></param>
    protected virtual void OnTurnStart(UiEventNotification notification)
    {
        // Drops every per-turn modifier from the previous turn.
        additionParam = new AdditionParam();
        
        // Shield lasts one turn unless a Fortress buff is held, per HasBuff's rules.
        if (!HasBuff(BuffData.BuffType.Fortress))
        {
            CurrentShield = 0;
        }
    }

    /// <summary>
    /// バフ効果を通知
    /// </summary>
    /// <param name="notification"></param>
    protected virtual void OnBattleBuffEffect(UiEventNotification notification)
    {
        // Expected args: [0] the buff value as a boxed float, [1] the BuffType, [2] the affected
        // unit.
        if (notification == null || notification.args == null || notification.args.Length < 3)
        {
            return;
        }

        // An unboxing cast, so args[0] must be a boxed float exactly; a boxed int or double throws
        // InvalidCastException.
        float buffValue = (float) notification.args[0];
        BuffData.BuffType buffType = (BuffData.BuffType) notification.args[1];

        // Every unit receives the notification; only the named unit applies it.
        if ((notification.args[2] as BattleController) != this)
        {
            return;
        }
        
        EffectBuff(buffType, buffValue);
    }

    /// <summary>
    /// バフの効果を反映する
    /// </summary>
    /// <param name="buffType"></param>
    /// <param name="value"></param>
    protected void EffectBuff(BuffData.BuffType buffType, float value)
    {
        // MEMO バフ上昇（下降）系 加算処理
        switch (buffType)
        {
            // Flat values are truncated by the int cast, e.g. 2.7 adds 2.
            case BuffData.BuffType.DamageChange:
            case BuffData.BuffType.DamageChangeShort:
                additionParam.DamageChange += (int)value;
                break;
            
            case BuffData.BuffType.DamageChange_P:
                additionParam.DamageChange_P += value;
                break;
            
            case BuffData.BuffType.ShieldGetChange:
            case BuffData.BuffType.ShieldGetChangeShort:
                additionParam.ShieldGetChange += (int)value;
                break;
            
            case BuffData.BuffType.ShieldGetChange_P:
                additionParam.ShieldGetChange_P += value;
                break;
            
            case BuffData.BuffType.TakeDamageChange:
                additionParam.TakeDamageChange += (int)value;
                break;
            
            case BuffData.BuffType.TakeDamageChange_P:
                additionParam.TakeDamageChange_P += value;
                break;
            
            case BuffData.BuffType.CostRecover:
                additionParam.CostRecover += (int) value;
                break;
            // Adds 100% of the base to outgoing damage; in GetTotalDamage base 10 then contributes
            // 10 + 10 = 20.
            case BuffData.BuffType.DoubleDamage:
                additionParam.DamageChange_P += 1;
                break;
            // BlockAttack changes no modifier here.
            case BuffData.BuffType.BlockAttack:
                break;
        }
    }

    /// <summary>
    /// バフ、デバフの付与
    /// </summary>
    /// <param name="buff"></param>
    public void AddBuff(BuffData buff, bool effectBuff = true)
    {
        BuffController buffController = null;

        // The buff type's numeric value is passed as the item value, so the item check decides per
        // buff type whether the buff is refused outright.
        if (HasItem(ItemEffectTarget.BuffDefender, (int)buff.Type))
        {
            return;
        }
        
        if (!buff.IsPositive)
        {
            // デバフはブロックを一回失って無効にしてみる
            BuffController buffBlockController;
            if (buffDic.TryGetValue(BuffData.BuffType.DebuffBlock, out buffBlockController))
            {
                // Only debuffs consult DebuffBlock; when ExcuteByCharge(1) returns 0 the debuff is
                // discarded before it is stored or applied.
                if (buffBlockController.ExcuteByCharge(1) == 0)
                {
                    return;
                }
            } 
        }
        
        // One controller per BuffType: a held type is refreshed with ReGet, and a key holding null
        // gets a new component in place.
        if (buffDic.TryGetValue(buff.Type, out buffController))
        {
            // 自分のバフ
            if (buffController != null)
            {
                // すでにバフがついている場合は上書き
                buffController.ReGet(buff);
            }
            else
            {
                // その組み合わせのバフがないなら追加
                var newBuffController = gameObject.AddComponent<BuffController>();
                newBuffController.SetUp(buff, this);
                // The new BuffController is added to this GameObject and bound to this unit by
                // SetUp before it is stored.
                buffDic[buff.Type] = newBuffController;
            }
        }
        else
        {
            // その種類のバフがないなら追加
            var newBuffController = gameObject.AddComponent<BuffController>();
            newBuffController.SetUp(buff, this);
            // 自分のバフ
            buffDic.Add(buff.Type, newBuffController);
        }

        // ダメージアップ計算対応
        if (effectBuff)
        {
            // DoubleDamage is stored but adds no modifier on this path; its +100% comes only
            // through EffectBuff from another caller such as OnBattleBuffEffect.
            if (buff.Type == BuffData.BuffType.DoubleDamage)
            {
                return;
            }

            EffectBuff(buff.Type, buff.BuffEffect);
        }
    }

    /// <summary>
    /// 攻撃されたときの通知
    /// 成否通知部分あり
    /// </summary>
    /// <param name="notification"></param>
    protected void OnAttacked(UiEventNotification notification)
    {
        if (notification == null || notification.args == null || notification.args.Length < 3)
        {
            return;
        }

        // A dead unit ignores all incoming effects, heals included.
        if (CurrentHp <= 0) // 体力が0以下なら攻撃通知を受け取らない
        {
            return;
        }

        // Expected args: [0] the SkillValueData, [1] the user, [2] the intended target.
        SkillValueData skillValueData = notification.args[0] as SkillValueData;
        BattleController attacker = notification.args[1] as BattleController;
        BattleController damageTarget = notification.args[2] as BattleController;

        if (skillValueData == null || damageTarget != this)
        {
            return;
        }

        int damage = 0;
        switch (skillValueData.Type)
        {
            case DamageType.None:
                damage = 0;
                break;
            case DamageType.Damage:
                int totalAtk = skillValueData.TargetValue;
                
                // int.MaxValue passes through unmodified as a kill marker, which OnDamaged turns
                // into HP 0.
                if (totalAtk == int.MaxValue)
                {
                    damage = totalAtk;
                }
                else
                {
                    // Incoming modifiers apply: attack 10 with TakeDamageChange 2 and
                    // TakeDamageChange_P 0.5 gives ceil(10 + 2 + 5) = 17.
                    damage = GetResultDamageValue(totalAtk);
                }
                    
                // 反撃の判定
                if (buffDic.TryGetValue(BuffData.BuffType.CounterAttack, out var bc))
                {
                    // A CounterAttack buff deals its ChargeValue as damage to the attacker, run on
                    // the attacker's own coroutine and with the hit's element.
                    attacker.StartCoroutine(attacker.OnDamaged(bc.ChargeValue, new SkillValueData()
                    {
                        Type = DamageType.Damage,
                        TargetValue = bc.ChargeValue,
                        SkillElementType = skillValueData.SkillElementType,
                    }, true));
                }
                break;

            case DamageType.Heal:
            case DamageType.Shield:
                // Heal and shield amounts arrive already computed by the sender, so no incoming
                // modifier applies.
                damage = skillValueData.TargetValue;
                break;

            // Death keeps damage 0; OnDamaged sets HP to 0 from the type alone.
            case DamageType.Death:
                break;
        }

        // 付加
        if (skillValueData.BuffDatas != null)
        {
            // Buffs carried by the hit are added before the value is applied; this includes
            // debuffs on an instant-death hit.
            foreach (var buff in skillValueData.BuffDatas)
            {
                AddBuff(buff);
            }
        }

        // The received value is applied with the hit motion requested.
        StartCoroutine(OnDamaged(damage, skillValueData, true));
    }

    /// <summary>
    /// 被ダメージ処理
    /// 反撃のみ使用
    /// </summary>
    /// <param name="notification"></param>
    protected virtual void OnDamaged(UiEventNotification notification)
    {
        if (notification == null || notification.args == null || notification.args.Length < 3)
        {
            return;
        }

        if (CurrentHp <= 0) // 体力が0以下なら攻撃通知を受け取らない
        {
            return;
        }

        // Expected args: [0] a boxed int amount, [1] the SkillValueData, [2] the target; wrong
        // types throw on these casts.
        int damage = (int) notification.args[0];
        SkillValueData skillValueData = (SkillValueData) notification.args[1];
        
        BattleController damageTarget = notification.args[2] as BattleController;
        
        if (damageTarget != this)
        {
            return;
        }

        // Applied without the hit motion.
        StartCoroutine(OnDamaged(damage, skillValueData, false));
    }

    /// <summary>
    /// 被ダメージ処理
    /// </summary>
    /// <param name="damage"></param>
    public virtual IEnumerator OnDamaged(int damage, SkillValueData skillValueData, bool playAttackedMotion, Action onComplete = null)
    {
        // 適用値の計算
        switch (skillValueData.Type)
        {
            // int.MaxValue kills outright, bypassing NoDamage and shield.
            case DamageType.Damage:
                if (damage == int.MaxValue)
                {
                    CurrentHp = 0;
                }
                else
                {
                    // Damage applies when no NoDamage buff is held, or when ExcuteByCharge(1) on
                    // it returns nonzero; a 0 result cancels this hit.
                    if (!buffDic.TryGetValue(BuffData.BuffType.NoDamage, out var b) || b.ExcuteByCharge(1) != 0)
                    {
                        // Shield absorbs first: shield 5 and damage 12 takes 7 HP and empties the
                        // shield, while damage 3 leaves shield 2 and HP untouched. Zero or
                        // negative damage changes nothing.
                        if (damage > CurrentShield)
                        {
                            // 現在のHP - 被ダメ計算
                            CurrentHp = CurrentHp - (damage - CurrentShield);
                            CurrentShield = 0;
                        }
                        else if (damage > 0)
                        {
                            // 被ダメが少ない場合ただ削る
                            CurrentShield -= damage;
                        }
                    }
                }
                
                break;

            case DamageType.Heal:
                // Overheal is cut back to MaxHp by the clamp below.
                CurrentHp = CurrentHp + damage;
                break;

            case DamageType.Shield:
                // Shield has no upper limit here and is reset only at turn start.
                CurrentShield = CurrentShield + damage;
                break;

            case DamageType.Death:
                CurrentHp = 0;
                break;

            case DamageType.None:
                break;
        }

        // HP最小設定
        if (CurrentHp < 0)
        {
            // Damage beyond remaining HP leaves HP at 0, never negative.
            CurrentHp = 0;
        }

        // HP最大設定
        if (CurrentHp > MaxHp)
        {
            CurrentHp = MaxHp;
        }

        // No yield precedes this, so all changes and the callback happen in the coroutine's first
        // step, i.e. as soon as StartCoroutine is called.
        onComplete.InvokeIfNotNull();
        yield break;
    }

    /// <summary>
    /// 被弾モーション
    /// </summary>
    /// <returns></returns>
    protected virtual IEnumerator PlayAttackedMotion(int damage, SkillValueData skillValueData)
    {
        // Only Damage, Heal and Shield set a motion name; other types keep the empty string.
        string attackedMotionName = string.Empty;
        if (skillValueData.Type == DamageType.Damage)
        {
            attackedMotionName = "Attacked";
        }
        else if (skillValueData.Type == DamageType.Heal || skillValueData.Type == DamageType.Shield)
        {
            attackedMotionName = "Heal";
        }

        // 被弾モーション以外なら専用のエフェクト再生
        switch (skillValueData.Type)
        {
            case DamageType.None:
                // A buff or debuff effect, chosen by the first buff, plays for 1.5 s before the
                // motion.
                if (skillValueData.BuffDatas.Length > 0)
                {
                    PlayEffect(skillValueData.BuffDatas[0].IsPositive ? "Buff" : "Debuff");
                    yield return GameYielderManager.Get(1.5f);
                }
                break;
            case DamageType.Damage:
            case DamageType.Heal:
                switch (skillValueData.SkillElementType)
                {
                    case ElementType.Fire:
                        PlayEffect("Fire");
                        break;
                    case ElementType.Water:
                        PlayEffect("Water");
                        break;
                    case ElementType.Wind:
                        PlayEffect("Wind");
                        break;
                    case ElementType.Light:
                        PlayEffect("Light");
                        break;
                    case ElementType.Dark:
                        PlayEffect("Dark");
                        break;
                    case ElementType.None:
                        break;
                }
                
                // The 1.5 s wait happens only when an element effect was played; unelemented hits
                // go straight to the motion.
                if (skillValueData.SkillElementType != ElementType.None)
                {
                    yield return GameYielderManager.Get(1.5f);
                }
                
                break;
            case DamageType.Shield:
                PlayEffect("Shield");
                yield return GameYielderManager.Get(1.5f);
                break;
        }
        // The motion starts only after any effect wait, then 0.3 s passes before the coroutine
        // ends.
        PlayAnimation(attackedMotionName);
        
        yield return GameYielderManager.Get(0.3f);
        yield break;
    }

    /// <summary>
    /// 死亡時モーション
    /// </summary>
    protected virtual IEnumerator PlayDieMotion()
    {
        // One frame passes so the animator has entered "Attacked_Die" before the end check starts.
        PlayAnimation("Attacked_Die");
        yield return null;
        // 死亡モーションの終了を待つ
        yield return new WaitUntil(() => IsAnimatorStatePlayOver("Attacked_Die", 0.9f));
    }

    /// <summary>
    /// 攻撃を受けた際のダメージを取得
    /// </summary>
    /// <param name="totalAtk"></param>
    /// <returns></returns>
    public virtual int GetResultDamageValue(int totalAtk)
    {
        // 被ダメージ計算
        return Mathf.CeilToInt(totalAtk + additionParam.TakeDamageChange + totalAtk * additionParam.TakeDamageChange_P);
    }

    /// <summary>
    /// 与えるダメージを取得
    /// </summary>
    /// <param name="skillData"></param>
    /// <returns></returns>
    public virtual int GetTotalDamage(SkillData skillData)
    {
        // Outgoing damage is base + DamageChange + base × DamageChange_P plus any
        // DamageChangeCharge, rounded up: base 10, DamageChange 3, DamageChange_P 0.2 and charge 5
        // give 5 + 10 + 3 + 2 = 20.
        int baseDamage = skillData.BaseDamage;
        float totalDamage = 0;
        
        // 加算値 獲得
        if (buffDic.TryGetValue(BuffData.BuffType.DamageChangeCharge, out var bc))
        {
            totalDamage += bc.ChargeValue;
        }

        if (skillData.AdditionEffect == SkillAddtionEffect.AllCostAttackATK)
        {
            // For AllCostAttackATK the assignment replaces the charge: base 10, cost 3,
            // DamageChange 2 and DamageChange_P 0.5 give 30 + 2 + 5 = 37.
            totalDamage = baseDamage * skillData.NeedCost + additionParam.DamageChange + baseDamage * additionParam.DamageChange_P;
        }
        else
        {
            //（ダメージ＋ダメージ加算）×（1＋ダメージ加算％）
            totalDamage += baseDamage + additionParam.DamageChange + baseDamage * additionParam.DamageChange_P;    
        }
        
        // Rounded up, so fractional bonuses always add at least 1.
        return Mathf.CeilToInt(totalDamage);

    }
    
    /// <summary>
    /// 実際に与える守備を取得
    /// </summary>
    /// <param name="shieldValueData"></param>
    /// <returns></returns>
    public virtual int GetTotalShield(SkillValueData shieldValueData)
    {
        // Anything other than a Shield entry yields 0 shield.
        if (shieldValueData == null || shieldValueData.Type != DamageType.Shield)
        {
            return 0;
        }
        
        // Base + flat bonus + rounded-up percentage: 8 with ShieldGetChange 2 and
        // ShieldGetChange_P 0.25 gives 8 + 2 + 2 = 12.
        return shieldValueData.TargetValue + additionParam.ShieldGetChange + Mathf.CeilToInt(shieldValueData.TargetValue * additionParam.ShieldGetChange_P);
    }
    
    #region バフ

    /// <summary>
    /// バフのコンポーネント Dic
    /// バフと対応
    /// </summary>
    protected Dictionary<BuffData.BuffType, BuffController> buffDic = new Dictionary<BuffData.BuffType, BuffController>(8);

    #endregion
}
