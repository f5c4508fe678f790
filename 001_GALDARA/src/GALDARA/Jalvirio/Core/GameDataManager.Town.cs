using System.Linq;

namespace GALDARA.Jalvirio.Core
{
    /// <summary>
    /// The town's data: the current chapter's progress data and its clear check, and the four
    /// buildings, whose levels come from the coins paid into them (the player's building progress)
    /// counted against each level's NeedCoinLevel in turn.
    /// </summary>
    public partial class GameDataManager
    {
        /// <summary>
        /// Progress data of the player's chapter; null once the last chapter is cleared.
        /// </summary>
        public ProgressData GetCurrentChapterProgressData() => BaseData.GetData<ProgressData>(Player.CurrentChapter);

        /// <summary>
        /// The game is cleared when the player's chapter has no progress data.
        /// </summary>
        public bool IsGameClear() => GetCurrentChapterProgressData() == null;

        /// <summary>
        /// Moves to the next chapter when every clear condition of the current one holds, then
        /// saves the player data (so a new game is stored on entering the town).
        /// </summary>
        public void CheckAndSetChapterClear()
        {
            var progressData = GetCurrentChapterProgressData();
            if (progressData != null && progressData.ClearDatas.All(IsCleared))
            {
                Player.SetChapterClear();
            }
            SavePlayerData();
        }

        /// <summary>
        /// StageClear: clears of difficulty TargetType at least TargetValue; BuildingLevel: level of
        /// building TargetType at least TargetValue.
        /// </summary>
        private bool IsCleared(ProgressData.ClearData clearData)
        {
            switch (clearData.ClearTarget)
            {
                case ProgressData.ClearTarget.StageClear:
                    return Player.CurrentChapterClearStageProgress[clearData.TargetType] >= clearData.TargetValue;
                case ProgressData.ClearTarget.BuildingLevel:
                    return GetShopLevel((BuildingType)clearData.TargetType) >= clearData.TargetValue;
                default:
                    return true;
            }
        }

        public BuildingData GetShopData(BuildingType type)
        {
            switch (type)
            {
                case BuildingType.RestRoom: return BuildingData.GetData<RestRoomData>();
                case BuildingType.WeaponShop: return BuildingData.GetData<WeaponShopData>();
                case BuildingType.ArmorShop: return BuildingData.GetData<ArmorShopData>();
                case BuildingType.ItemShop: return BuildingData.GetData<ItemShopData>();
                default: return null;
            }
        }

        /// <summary>
        /// One level per entry of BuildingLevels; level 0 is the start.
        /// </summary>
        public int GetMaxLevel(BuildingType type) => GetShopData(type).BuildingLevels.Length;

        public int GetShopLevel(BuildingType type) => GetShopLevel(type, out _);

        /// <summary>
        /// Coins paid toward the next level, e.g. levels needing 100 and 200 with 150 paid give
        /// level 1 and 50.
        /// </summary>
        public int GetShopCurrentLevelProgress(BuildingType type)
        {
            GetShopLevel(type, out var progress);
            return progress;
        }

        public bool IsShopLevelMax(BuildingType type) => GetShopLevel(type) >= GetMaxLevel(type);

        /// <summary>
        /// Adds coins to the building's progress and saves; the coins themselves are not taken here.
        /// </summary>
        public void AddShopProgress(BuildingType type, int coin, out int oldLevel, out int newLevel)
        {
            oldLevel = GetShopLevel(type);
            Player.AddBuildingProgress(type, coin);
            newLevel = GetShopLevel(type);
            SavePlayerData();
        }

        private int GetShopLevel(BuildingType type, out int progress)
        {
            var levels = GetShopData(type).BuildingLevels;
            progress = Player.GetBuildingProgress(type);
            var level = 0;
            while (level < levels.Length && progress >= levels[level].NeedCoinLevel)
            {
                progress -= levels[level].NeedCoinLevel;
                level++;
            }
            return level;
        }
    }
}
