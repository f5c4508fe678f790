/*
 * Monster stage asset that lists fixed monster IDs and reward settings. The nested result data
 * rolls coin drops, and skill and item drop rarities, from ranges and weights set in the
 * inspector.
 */
using EfficiencyAttributes;
using System;
using GALDARA.Jalvirio.Core;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "ScriptableObject/StageData/CreateMonsterData")]
public class MonsterStageData : BaseData
{
    public int[] FixedStageMonsterIds;
    public StageResultData ResultData;

    #region Methods
    /// <summary>
    /// Looked up from GameDataManager by this asset's ID on every access.
    /// </summary>
    public MonsterData[] StageMonsters => GameDataManager.I.GetMonsterDatas(ID);
    #endregion

    [Serializable]
    public class StageResultData
    {
        public int DropCoinMin;
        public int DropCoinMax;
        [EnumArray(typeof(SkillRarity))]
        public float[] SkillDropRandomRate;
        [EnumArray(typeof(ItemRarity))]
        public float[] ItemDropRandomRate;
        public int GetRandomCoin()
        {
            // The maximum gets 1 added because the integer Range excludes it. For example, min 5
            // and max 10 give 5 to 10 inclusive.
            return UnityEngine.Random.Range(DropCoinMin, DropCoinMax + 1);
        }

        /// <summary>
        /// Walks the per-rarity weights as a running sum and returns the first rarity whose sum
        /// exceeds the roll. For example, weights 0.6, 0.3 and 0.1 with a roll of 0.75 give index
        /// 1. If the sum never passes the roll, it logs an error and falls back to Common.
        /// </summary>
        public SkillRarity GetRandomSkillRarity()
        {
            float rand = UnityEngine.Random.Range(0f, 1f);
            float currentRate = 0;
            for (int i = 0; i < SkillDropRandomRate.Length; i++)
            {
                currentRate += SkillDropRandomRate[i];
                if (rand < currentRate)
                {
                    return (SkillRarity)i;
                }
            }
            UnityEngine.Debug.LogError("[MonsterStageData - GetRandomSkillRarity] Something wrong in data");
            return SkillRarity.Common;
        }

        /// <summary>
        /// Uses the same running-sum roll over the item rarity weights, with Common as the
        /// fallback.
        /// </summary>
        public ItemRarity GetRandomItemRarity()
        {
            float rand = UnityEngine.Random.Range(0f, 1f);
            float currentRate = 0;
            for (int i = 0; i < ItemDropRandomRate.Length; i++)
            {
                currentRate += ItemDropRandomRate[i];
                if (rand < currentRate)
                {
                    return (ItemRarity)i;
                }
            }
            UnityEngine.Debug.LogError("[MonsterStageData - GetRandomItemRarity] Something wrong in data");
            return ItemRarity.Common;
        }
    }
}
