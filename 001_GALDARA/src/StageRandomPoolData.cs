/*
 * Holds ID pools for random stages, events and map formats per difficulty, progress and chapter,
 * loaded from Resources by name.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/StagePoolData/CreateData")]
public class StageRandomPoolData : ScriptableObject
{
    public int[] RandomMonsterNormalStageIDs;
    public int[] RandomMonsterElitStageIDs;
    public int[] RandomMonsterBossStageIDs;
    public int[] EventIds;
    public int[] MapFormatDataIds;

    /// <summary>
    /// Enums become ints: difficulty 1, progress 2, chapter 3 give "StageRandomPoolData_1_2_3"
    /// inside the StageRandomPoolData folder.
    /// </summary>
    public static string StageRandomPoolDataName(MapDifficulty difficulty, MapProgress progress, int chapter) => $"{nameof(StageRandomPoolData)}_{(int)difficulty}_{(int)progress}_{chapter}";
    public static StageRandomPoolData GetData(MapDifficulty difficulty, MapProgress progress, int chapter) => Resources.Load<StageRandomPoolData>($"{nameof(StageRandomPoolData)}/{StageRandomPoolDataName(difficulty, progress, chapter)}");
}
