/*
 * Map layout asset: a list of stages, each with an id, a depth, the ids of the stages it leads to
 * and a stage type. GetRandomStage turns the layout into in-game stage settings. It resolves each
 * Random stage to a concrete type and gives every monster stage a randomly chosen monster stage.
 * IsEndStage marks a stage as final when it leads nowhere. Stages are linked by id through
 * NextMapFormatStageIDs, not by array position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GALDARA.Jalvirio.Core;

/// <summary>
/// マップ情報のまとめ
/// 選択ステージ色々
/// </summary>
[Serializable]
[CreateAssetMenu(menuName = "ScriptableObject/MapFormatData/CreateData")]
public class MapFormatData : BaseData
{
    [Serializable]
    public class MapFormatStage
    {
        /// <summary>
        /// マップ全体中で使うId 別名じゃないと使えないかも
        /// </summary>
        public int MapFormatStageID;

        /// <summary>
        /// マップ中で使う深さ
        /// </summary>
        public int MapFormatStageDeepth;

        /// <summary>
        /// 遷移先の候補で使う
        /// </summary>
        public int[] NextMapFormatStageIDs;

        /// <summary>
        /// ステージの種類
        /// </summary>
        public StageDataBase.StageType StageType;
    }

    /// <summary>
    /// このマップのステジ情報
    /// </summary>
    public MapFormatStage[] MapFormatStages;

    /// <summary>
    /// マップ情報からランダム情報を含めたステージ情報に変更
    /// </summary>
    /// <returns></returns>
    public IngameTempData.MapStageSetting[] GetRandomStage()
    {
        // The capacity is only a starting size; the result holds exactly one entry per layout
        // stage, in layout order.
        List<IngameTempData.MapStageSetting> stages  = new List<IngameTempData.MapStageSetting>(Enum.GetNames(typeof(StageDataBase.StageType)).Length);

        for (var i = 0; i < MapFormatStages.Length; i++)
        {
            var mapData = MapFormatStages[i];

            IngameTempData.MapStageSetting mapstage = new IngameTempData.MapStageSetting();

            mapstage.FormatStageID = mapData.MapFormatStageID;
            // The layout type is copied first and replaced below only when it is Random.
            mapstage.StageType = mapData.StageType;
            // ランダムの場合は取得する
            if (mapData.StageType == StageDataBase.StageType.Random)
            {
                List<StageDataBase.StageType> stageTypes = new List<StageDataBase.StageType>(5);
                
                stageTypes.Add(StageDataBase.StageType.MonsterNormal);
                stageTypes.Add(StageDataBase.StageType.Shop);
                stageTypes.Add(StageDataBase.StageType.Treasure);
                stageTypes.Add(StageDataBase.StageType.Event);
                // Event is listed twice, so it takes two of the five candidate entries against one
                // each for the other types.
                stageTypes.Add(StageDataBase.StageType.Event);

                // The chosen type is used both for the stored StageType and for the monster lookup
                // below.
                var type =  stageTypes.Random().First();

                mapstage.StageType = type;
            }

            switch (mapstage.StageType)
            {
                case StageDataBase.StageType.MonsterNormal:
                case StageDataBase.StageType.MonsterElite:
                case StageDataBase.StageType.MonsterBoss:
                    // Normal, elite and boss stages each draw an id from their own random pool,
                    // then load its MonsterStageData to build the stage.
                    int monsterStageId = -1;
                    
                    if (mapstage.StageType == StageDataBase.StageType.MonsterNormal)
                    {
                        monsterStageId = GameDataManager.I.GetRandomNormalMonsterStageId();
                    }
                    else if (mapstage.StageType == StageDataBase.StageType.MonsterElite)
                    {
                        monsterStageId = GameDataManager.I.GetRandomElitMonsterStageId();
                    }
                    else
                    {
                        monsterStageId = GameDataManager.I.GetRandomBossMonsterStageId();
                    }
                    
                    
                    MonsterStageData monsterStageData = null;

                    GameDataManager.I.TryGetMonsterStageData(monsterStageId, out monsterStageData);
                    
                    // The resolved monster stage records both the layout id and the loaded monster
                    // stage id.
                    mapstage.Stage =  new MonsterStage()
                    {
                        FormatStageID = mapData.MapFormatStageID,
                        MonsterStageID = monsterStageData.ID,
                    };
                    
                    break;
                // Non-monster types get no Stage object here.
                case StageDataBase.StageType.Start:
                    break;
                case StageDataBase.StageType.Rest:
                    break;
                case StageDataBase.StageType.Shop:
                    break;
                case StageDataBase.StageType.Event:
                    break;
                case StageDataBase.StageType.Treasure:
                    break;
            }
            
            stages.Add(mapstage);
        }

        return stages.ToArray();
    }

    /// <summary>
    /// これ最後のマップ？
    /// </summary>
    /// <param name="mapFormatStageID"></param>
    /// <returns></returns>
    public bool IsEndStage(int mapFormatStageID)
    {
        var mapFormatStage = MapFormatStages.Find(t => t.MapFormatStageID == mapFormatStageID);
        // A stage with a null or empty next-id list has no successor and so ends the map.
        return mapFormatStage.NextMapFormatStageIDs == null || mapFormatStage.NextMapFormatStageIDs.Length == 0;
    }
}
