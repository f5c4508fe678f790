/*
 * ScriptableObject holding, for each item rarity, a list of item data ids, loaded from Resources
 * so random item drops can draw from one rarity.
 */
using System;
using EfficiencyAttributes;
using UnityEngine;
using static GameSetting.Scene;
using UnityEngine.UI;
using GALDARA.Jalvirio.Core;

/// <summary>
/// ランダムアイテム取得時郭く描けば 
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObject/ItemPoolData/CreateData")]
public class ItemRandomPoolData : ScriptableObject
{
    [Serializable]
    public class ItemRaritySet
    {
        public int[] ItemDataIds;
    }
    
    [EnumArray(typeof(ItemRarity))]
    public ItemRaritySet[] ItemRarityPool;

    public static ItemRandomPoolData GetData()
    {
        // The path is "ItemRandomPoolData/ItemRandomPoolData", since the type is in the global
        // namespace.
        return Resources.Load<ItemRandomPoolData>(String.Format("{0}/{1}", typeof(ItemRandomPoolData), typeof(ItemRandomPoolData)));
    }

    /// <summary>
    /// 希望するレアリティーからアイテムデータのidリストを取得
    /// </summary>
    /// <param name="ItemRarity"></param>
    /// <returns></returns>
    public int[] GetItemDataIds(ItemRarity ItemRarity)
    {
        // Indexes by the rarity's numeric value, so the pool array must follow the ItemRarity
        // order.
        return ItemRarityPool[(int) ItemRarity].ItemDataIds;
    }
}
