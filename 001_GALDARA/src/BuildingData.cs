/*
 * Abstract base for per-building ScriptableObject assets. Each subclass fixes its BuildingType and
 * name key and holds an ordered array of level entries.
 */
using System;
using EfficiencyAttributes;
using UnityEngine;
using GALDARA.Jalvirio.Core;

public abstract class BuildingData : ScriptableObject
{
    [Serializable]
    public class BuildingLevelData
    {
        public int NeedCoinLevel;
        public int RewardItemId;
    }

    [SerializeField]
    public BuildingLevelData[] BuildingLevels;
    public abstract BuildingType BuildingType { get; }
    public abstract MessageType BuildingName { get; }

    public static T GetData<T>() where T : BuildingData
    {
        // typeof(T) formats as the type name, so ArmorShopData loads
        // "BuildingProgressData/ArmorShopData"; Resources.Load returns null when no asset has that
        // path.
        return Resources.Load<T>($"BuildingProgressData/{typeof(T)}");
    }
}
