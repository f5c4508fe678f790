/*
 * Asset that groups skill IDs by rarity. It is loaded from Resources and queried by rarity.
 */
using EfficiencyAttributes;
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/SkillPoolData/CreateData")]
public class SkillRandomPoolData : ScriptableObject
{
    #region Inspector
    [EnumArray(typeof(SkillRarity))]
    public SkillRaritySet[] SkillRarityPool;
    #endregion

    #region Methods
    public static SkillRandomPoolData GetData()
    {
        // The path is the type name used twice, once as the folder and once as the asset name.
        return Resources.Load<SkillRandomPoolData>($"{typeof(SkillRandomPoolData)}/{typeof(SkillRandomPoolData)}");
    }

    public int[] GetSkillDataIds(SkillRarity skillRarity)
    {
        // Indexes the pool by the rarity's enum value, so the pool entries must follow enum order.
        return SkillRarityPool[(int)skillRarity].SkillDataIds;
    }
    #endregion

    [Serializable]
    public class SkillRaritySet
    {
        public int[] SkillDataIds;
    }
}
