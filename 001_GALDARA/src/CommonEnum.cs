/*
 * Shared enums for map difficulty and progress, elements, damage kinds, skill motion, skill range,
 * skill rarity and extra skill effects, item rarity, item effect timing and targets, and building
 * types. None of these enums sets explicit values, so each member's underlying int is its position
 * starting at 0. Inserting a member in the middle shifts the value of every member after it.
 */
using UnityEngine;

public enum MapDifficulty
{
    Easy,
    Normal,
    Hard,
}

public enum MapProgress
{
    One,
    Two,
    Three,
    /// <summary>
    /// MAX is placed last and has the value 3, which equals the number of members declared before
    /// it.
    /// </summary>
    MAX,
}

public enum ElementType
{
    None,
    Fire,
    Water,
    Wind,
    Light,
    Dark,
}

public enum DamageType
{
    None,
    Damage,
    Heal,
    Shield,
    Death,
}

public enum SkillMotionType
{
    Attack,
    Skill,
    Buff,
}

public enum SkillRange
{
    One,
    All,
}

public enum SkillRarity
{
    Common,
    Uncommon,
    Rare,
}

public enum SkillAddtionEffect
{
    None,
    AttackSelf,
    AllCostAttackATK,
    AllCostAttackCount,
    DeathByHpBelow,
}

public enum ItemRarity
{
    Common,
    Uncommon,
    Rare,
    Boss,
    Unique,
    Event,
}

public enum ItemEffectType
{
    None,
    Passive,
    BattleStart,
    BattleEnd,
    EveryBattleTurnStart,
    EveryBattleTurnEnd,
    BossBattleStart,
}

public enum ItemEffectTarget
{
    None,
    Buff,
    SelfBuff,
    BuffDefender,
    MaxHP,
    MaxCost,
    HealHp,
    HealCost,
    Coin,
    Attack,
    HealBlock,
    UseSkillCount,
    DefaultSkillPowerUp,
    CostTwoDoTwice,
    DoubleTreasure,
    ShopSell,
    RestHealPowerup,
    EnemyBuff,
}

public enum BuildingType
{
    RestRoom,
    WeaponShop,
    ArmorShop,
    ItemShop,
}
