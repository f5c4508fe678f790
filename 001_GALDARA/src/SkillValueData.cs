/*
 * Splits a SkillData into the value entries applied when the skill resolves. There is at most one
 * offensive entry, carrying damage and negative buffs, and up to two supportive entries, carrying
 * heal, shield and positive buffs. Buff IDs are looked up through GameDataManager and sorted by
 * IsPositive before the entries are built, so each buff travels with the side it affects.
 */
using System.Collections.Generic;
using GALDARA.Jalvirio.Core;
using UnityEngine;

/// <summary>
/// ダメージ、回復、シールドの３種類で１個のスキルを表す。
/// </summary>
public class SkillValueData
{
    public DamageType Type;
    public int TargetValue;
    public BuffData[] BuffDatas;
    public ElementType SkillElementType;

    /// <summary>
    /// Returns an empty array for a skill that has no values and no buffs that were found. For
    /// example, BaseDamage 10, BaseHeal 4, a negative buff B and a positive buff A yield Damage 10
    /// with B, followed by Heal 4 with A.
    /// </summary>
    public static SkillValueData[] GetSkillValueData(SkillData skillData)
    {
        var outputArray = new List<SkillValueData>();
        var positiveBuffs = new List<BuffData>();
        var negativeBuffs = new List<BuffData>();

        if (skillData.BuffIds != null)
        {
            for (int i = 0; i < skillData.BuffIds.Length; i++)
            {
                // Without a valid game manager every buff ID is skipped, so only the base values
                // produce entries.
                if (!GameDataManager.IsValid)
                {
                    continue;
                }
                GameDataManager.I.TryGetBuff(skillData.BuffIds[i], out var buffData);
                if (buffData == null)
                {
                    // An unknown buff ID is logged and dropped, and the conversion carries on.
                    Debug.LogWarning($"[SkillValueData] Cant find buff data ID : {skillData.BuffIds[i]}");
                    continue;
                }
                if (buffData.IsPositive)
                {
                    positiveBuffs.Add(buffData);
                    continue;
                }
                negativeBuffs.Add(buffData);
            }
        }

        // A skill with negative buffs but no damage still gets an entry of type None with value 0,
        // so its negative buffs reach the targets.
        if (skillData.BaseDamage != 0 || negativeBuffs.Count > 0)
        {
            if (skillData.BaseDamage == 0)
            {
                outputArray.Add(new SkillValueData()
                {
                    Type = DamageType.None,
                    TargetValue = 0,
                    BuffDatas = negativeBuffs.ToArray(),
                    SkillElementType = skillData.ElementType,
                });
            }
            else
            {
                outputArray.Add(new SkillValueData()
                {
                    Type = DamageType.Damage,
                    TargetValue = skillData.BaseDamage,
                    BuffDatas = negativeBuffs.ToArray(),
                    SkillElementType = skillData.ElementType,
                });
            }
        }
        if (skillData.BaseHeal != 0 || skillData.BaseShield != 0 || positiveBuffs.Count > 0)
        {
            // A skill with positive buffs but no heal or shield gets a None entry that carries
            // those buffs.
            if (skillData.BaseHeal == 0 && skillData.BaseShield == 0)
            {
                outputArray.Add(new SkillValueData()
                {
                    Type = DamageType.None,
                    TargetValue = 0,
                    BuffDatas = positiveBuffs.ToArray(),
                    SkillElementType = skillData.ElementType,
                });
            }
            else if (skillData.BaseHeal != 0 && skillData.BaseShield != 0)
            {
                outputArray.Add(new SkillValueData()
                {
                    Type = DamageType.Heal,
                    TargetValue = skillData.BaseHeal,
                    BuffDatas = positiveBuffs.ToArray(),
                    SkillElementType = skillData.ElementType,
                });
                outputArray.Add(new SkillValueData
                {
                    Type = DamageType.Shield,
                    TargetValue = skillData.BaseShield,
                });
            }
            else if (skillData.BaseShield != 0)
            {
                outputArray.Add(new SkillValueData()
                {
                    Type = DamageType.Shield,
                    TargetValue = skillData.BaseShield,
                    BuffDatas = positiveBuffs.ToArray(),
                    SkillElementType = skillData.ElementType,
                });
            }
            else
            {
                outputArray.Add(new SkillValueData()
                {
                    Type = DamageType.Heal,
                    TargetValue = skillData.BaseHeal,
                    BuffDatas = positiveBuffs.ToArray(),
                    SkillElementType = skillData.ElementType,
                });
            }
        }
        return outputArray.ToArray();
    }
}
