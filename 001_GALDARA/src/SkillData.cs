/*
 * Skill definition asset holding the inspector values for one skill. Derived properties give its
 * primary effect kind, its shop price after item discounts, and a random pick among its summon
 * IDs.
 */
using System;
using System.Linq;
using GALDARA.Jalvirio.Core;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "ScriptableObject/Skill/CreateData")]
public class SkillData : BaseData
{
    #region Inspector
    public SkillRarity Rarity;
    public Sprite IconSprite;
    public SkillMotionType MotionType;
    public SkillRange Range;
    public int UseCount;
    public ElementType ElementType;
    public int DamageCount = 1;
    public MessageType SkillName;
    public MessageType SKillDescription;
    public SkillAddtionEffect AdditionEffect;
    public string AdditionEffectParam;
    public int NeedCost;
    public int Price;
    public int BaseDamage;
    public int BaseHeal;
    public int BaseShield;
    public int[] BuffIds;
    public int NextLevelPrice;
    public int NextLevelSkillId;
    public int[] SummonIds;
    #endregion

    /// <summary>
    /// Picks one kind by priority: Damage, then Heal, then Shield, else None. For example,
    /// BaseDamage 0, BaseHeal 5 and BaseShield 3 give Heal. SkillValueData can still split one
    /// skill into several entries.
    /// </summary>
    public DamageType DamageType
    {
        get
        {
            if (BaseDamage == 0)
            {
                if (BaseHeal == 0)
                {
                    if (BaseShield == 0)
                    {
                        return DamageType.None;
                    }
                    else
                    {
                        return DamageType.Shield;
                    }
                }
                else
                {
                    return DamageType.Heal;
                }
            }
            else
            {
                return DamageType.Damage;
            }
        }
    }

    /// <summary>
    /// The price is halved by integer division when the player holds a ShopSell item, so Price 15
    /// sells for 7. Without a valid manager or run data, the plain price is returned.
    /// </summary>
    public int CurrentPrice
    {
        get
        {
            if (GameDataManager.IsValid && GameDataManager.I.Player != null && GameDataManager.I.Player.IngameData != null && GameDataManager.I.Player.IngameData.CharaData != null && GameDataManager.I.Player.IngameData.CharaData.HasTargetEffectItem(ItemEffectTarget.ShopSell)) 
            {
                if (!GameDataManager.I.Player.IngameData.CharaData.HasTargetEffectItem(ItemEffectTarget.ShopSell))
                {
                    return Price;
                }
                else
                {
                    return Price / 2;
                }
            }
            else
            {
                return Price;
            }
        }
    }

    #region Methods
    /// <summary>
    /// True only when SummonIds is non-null and non-empty.
    /// </summary>
    public bool IsSummonSkill => SummonIds != null && SummonIds.Length > 0;

    /// <summary>
    /// Expects SummonIds to hold at least one ID, so check IsSummonSkill first.
    /// </summary>
    public int GetSummonId => SummonIds.Random().First();
    #endregion
}
