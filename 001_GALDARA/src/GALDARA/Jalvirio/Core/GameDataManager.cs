using System.Linq;
using UnityEngine;

namespace GALDARA.Jalvirio.Core
{
    /// <summary>
    /// The game's data manager: save data from the base class, master data looked up by ID through
    /// BaseData, and the stage pool of the current run.
    /// </summary>
    public partial class GameDataManager : GameDataManagerBase
    {
        public new static GameDataManager I => GameDataManagerBase.I as GameDataManager;

        /// <summary>
        /// Stage pool of the run's current map, and the run it was loaded for.
        /// </summary>
        private StageRandomPoolData stagePoolData;
        private IngameTempData stagePoolOwner;

        /// <summary>
        /// Reloaded when a new run has started since the last load.
        /// </summary>
        private StageRandomPoolData StagePoolData
        {
            get
            {
                if (stagePoolData == null || stagePoolOwner != Player.IngameData)
                    RefreshIngamePoolData();
                return stagePoolData;
            }
        }

        /// <summary>
        /// Loads the stage pool for the run's difficulty, map progress and the player's chapter.
        /// </summary>
        public void RefreshIngamePoolData()
        {
            stagePoolOwner = Player.IngameData;
            stagePoolData = StageRandomPoolData.GetData(stagePoolOwner.SelectDifficulty, stagePoolOwner.CurrentProgress, Player.CurrentChapter);
        }

        public bool TryGetPlayerSkill(int skillId, out SkillData skillData) => TryGetData(skillId, out skillData);

        public bool TryGetItem(int itemId, out ItemData itemData) => TryGetData(itemId, out itemData);

        public bool TryGetMapFormatData(int mapId, out MapFormatData mapData) => TryGetData(mapId, out mapData);

        public bool TryGetMonsterStageData(int monsterStageId, out MonsterStageData monsterStageData) => TryGetData(monsterStageId, out monsterStageData);

        /// <summary>
        /// The monsters of a monster stage, in the order of its fixed IDs.
        /// </summary>
        public MonsterData[] GetMonsterDatas(int monsterStageId)
        {
            TryGetMonsterStageData(monsterStageId, out var monsterStageData);
            return monsterStageData.FixedStageMonsterIds.Select(BaseData.GetData<MonsterData>).ToArray();
        }

        /// <summary>
        /// Picks a map from the pool; null when the picked ID has no data.
        /// </summary>
        public MapFormatData GetRandomMapFormat()
        {
            TryGetMapFormatData(StagePoolData.MapFormatDataIds.Random().First(), out var mapData);
            return mapData;
        }

        public int GetRandomNormalMonsterStageId() => StagePoolData.RandomMonsterNormalStageIDs.Random().First();

        public int GetRandomElitMonsterStageId() => StagePoolData.RandomMonsterElitStageIDs.Random().First();

        public int GetRandomBossMonsterStageId() => StagePoolData.RandomMonsterBossStageIDs.Random().First();

        /// <summary>
        /// False, with data null, when no asset exists for the ID.
        /// </summary>
        private static bool TryGetData<T>(int id, out T data) where T : BaseData
        {
            data = BaseData.GetData<T>(id);
            return data != null;
        }
    }
}
