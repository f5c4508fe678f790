using System.Linq;

namespace GALDARA.Jalvirio.Core
{
    /// <summary>
    /// Battle master data: buffs, monsters, and the random skill and item pools of the rewards and
    /// shops.
    /// </summary>
    public partial class GameDataManager
    {
        public bool TryGetBuff(int buffId, out BuffData buffData) => TryGetData(buffId, out buffData);

        public bool TryGetMonsterData(int monsterId, out MonsterData monsterData) => TryGetData(monsterId, out monsterData);

        /// <summary>
        /// Up to count skills of the rarity from the skill pool, none of excludeIds; fewer when the
        /// pool runs short.
        /// </summary>
        public SkillData[] GetRandomPlayerSkillDatas(SkillRarity rarity, int count, int[] excludeIds)
        {
            return SkillRandomPoolData.GetData().GetSkillDataIds(rarity).Random(count, excludeIds)
                .Select(BaseData.GetData<SkillData>).Where(t => t != null).ToArray();
        }

        /// <summary>
        /// Up to count items of the rarity from the item pool, none of excludeIds; fewer when the
        /// pool runs short.
        /// </summary>
        public ItemData[] GetRandomItemDatas(ItemRarity rarity, int count, int[] excludeIds)
        {
            return ItemRandomPoolData.GetData().GetItemDataIds(rarity).Random(count, excludeIds)
                .Select(BaseData.GetData<ItemData>).Where(t => t != null).ToArray();
        }
    }
}
