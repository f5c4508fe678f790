/*
 * Serializable definition of an item: rarity, name and description messages, icon, base price and
 * a list of effects. Each effect pairs a value with a type and a target. CurrentPrice works out
 * the shop price from the player's current character.
 */
using System;
using GALDARA.Jalvirio.Core;
using UnityEngine;

[Serializable]
public class ItemData : BaseData
{
    [Serializable]
    public class ItemEffect
    {
        public float EffectValue;
        public ItemEffectType EffectType;
        public ItemEffectTarget EffectTarget;
    }

    public ItemRarity Rarity;
    /// <summary>
    /// アイテム名前
    /// </summary>
    public MessageType Name;
    /// <summary>
    /// アイテム説明
    /// </summary>
    public MessageType Description;
    /// <summary>
    /// 効果の種類
    /// </summary>
    public ItemEffect[] ItemEffects;
    /// <summary>
    /// アイコン
    /// </summary>
    public Sprite Icon;
    
    /// <summary>
    /// 利用コスト
    /// </summary>
    public int Price;

    /// <summary>
    /// 現在の利用コスト
    /// </summary>
    public int CurrentPrice
    {
        get
        {
            if (GameDataManagerBase.IsValid && GameDataManager.I.Player != null &&
                GameDataManager.I.Player.IngameData != null && GameDataManager.I.Player.IngameData.CharaData != null)
            {
                // When the current character holds an item with the ShopSell target, the price is
                // halved with integer division, e.g. 75 becomes 37.
                if (GameDataManager.I.Player.IngameData.CharaData.HasTargetEffectItem(ItemEffectTarget.ShopSell))
                {
                    // 半額
                    if (!GameDataManager.I.Player.IngameData.CharaData.HasTargetEffectItem(ItemEffectTarget.ShopSell))
                    {
                        return Price;
                    }
                    else
                    {
                        return Price / 2 ;
                    }
                }
            }
                
            // Also used when the game data, player, in-game data or character data is not
            // available.
            return Price;
        }
    }
}
