/*
 * Serializable monster stage record that tracks which rewards were collected. Save writes the
 * record back into the player's map stage settings.
 */
using System;
using System.Linq;
using GALDARA.Jalvirio.Core;

[Serializable]
public class MonsterStage : StageDataBase
{
    public int FormatStageID;
    public int MonsterStageID;
    public bool HasGetCoin;
    public bool HasGetItem;
    public bool HasGetSkill;
    public SkillData[] Skills;
    public ItemData Item;
    /// <summary>
    /// Looked up from GameDataManager by MonsterStageID on every read, so nothing is cached here.
    /// </summary>
    public MonsterStageData MonsterStageData
    {
        get
        {
            GameDataManager.I.TryGetMonsterStageData(MonsterStageID, out var monsterStageData);
            return monsterStageData;
        }
    }

    /// <summary>
    /// Replaces the Stage of the first monster-type map setting whose stage has the same
    /// FormatStageID. If no setting matches, nothing changes.
    /// </summary>
    public void Save()
    {
        var includedMonsterStageSettings = GameDataManager.I.Player.IngameData.MapStageSettings.Where(
                    t => (t.StageType == StageType.MonsterNormal || t.StageType == StageType.MonsterElite || t.StageType == StageType.MonsterBoss) &&
                        t.Stage is MonsterStage monsterStage &&
                        monsterStage.FormatStageID == FormatStageID);

        if (includedMonsterStageSettings != null && includedMonsterStageSettings.Count() > 0)
        {
            includedMonsterStageSettings.First().Stage = this;
        }
    }
}
