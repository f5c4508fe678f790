/*
 * Chapter progress asset: a list of clear conditions, the highest map difficulty the chapter
 * unlocks, and the message keys for the chapter's title, subtitle and content shown by the chapter
 * description part.
 */
using System;
using EfficiencyAttributes;
using GALDARA.Jalvirio.Core;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/Progress/CreateData")]
public class ProgressData : BaseData
{
    [Serializable]
    public class ClearData
    {
        public ClearTarget ClearTarget;
        public int TargetType;
        public int TargetValue;
    }
    /// <summary>
    /// Kind of condition a ClearData entry holds; TargetType and TargetValue are plain ints stored
    /// alongside it.
    /// </summary>
    public enum ClearTarget
    {
        None,
        StageClear,
        BuildingLevel
    }

    public ClearData[] ClearDatas;
    /// <summary>
    /// Difficulty buttons whose value is greater than this are disabled.
    /// </summary>
    public MapDifficulty UnlockMap;

    [EnumSearch] public MessageType ChapterMessageTitle;
    [EnumSearch] public MessageType ChapterMessageSubTitle;
    [EnumSearch] public MessageType ChapterMessageContent;
}
