/*
 * Monster definition asset that holds an inclusive HP range and a set of skill slots, and rolls a
 * starting HP and a random skill from them.
 */
using EfficiencyAttributes;
using GALDARA.Jalvirio.Core;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "ScriptableObject/Monster/CreateData")]
public class MonsterData : BaseData
{
    public string NameJa;
    public MessageType Name;
    public int HpMax;
    public int HpMin;
    [AssetPreview(80)]
    public Sprite MonsterSprite;
    public int[] SkillSlot;

    public int GetRandomHp()
    {
        // The maximum gets 1 added because the integer form of Random.Range excludes it. For
        // example, HpMin 10 and HpMax 12 yield 10, 11 or 12.
        return Random.Range(HpMin, HpMax + 1);
    }

    public SkillData GetRandomSkill()
    {
        var randomSkillId = SkillSlot[Random.Range(0, SkillSlot.Length)];
        GameDataManager.I.TryGetPlayerSkill(randomSkillId, out var skillData);
        return skillData;
    }
}
