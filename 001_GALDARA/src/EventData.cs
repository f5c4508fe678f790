/*
 * Serializable data for one event: its name and description messages, an icon, and the choices it
 * offers. Each choice pairs its option text and result message with a list of typed results, each
 * carrying an array of float values.
 */
using System;
using GALDARA.Jalvirio.Core;
using UnityEngine;

/// <summary>
/// イベントのデータ
/// </summary>
public class EventData : BaseData
{
    /// <summary>
    /// イベント名
    /// </summary>
    public MessageType EventName;

    /// <summary>
    /// イベントの概要
    /// </summary>
    public MessageType EventDescription;
    
    [Serializable]
    public class EventResult
    {
        /// <summary>
        /// Kinds of outcome a choice can produce; the meaning of each result's float values depends
        /// on this type.
        /// </summary>
        public enum EventResultType
        {
            None,
            Coin,
            CoinPercent,
            RandomPercent,
            HP,
            HpPercentBaseMax,
            HpPercentBaseCurrent,
            SkillGetTarget,
            SkillGetRandom,
            SkillGetBoss,
            SkillUp,
            ItemGetTarget,
            ItemGetRandomNormal,
            ItemGetGroupRandom,
        }
        
        /// <summary>
        /// 選択肢内容
        /// </summary>
        public MessageType EventOptionString;
        
        /// <summary>
        /// 結果のメッセージ
        /// </summary>
        public MessageType EventResultString;
        
        [Serializable]
        public class EventResultValue
        {
            public EventResultType ResultType;
        
            /// <summary>
            /// 0は必要ですがRandom系として入れます。
            /// </summary>
            public float[] ResultValue;
        }
            
        /// <summary>
        /// A single choice can yield several results, each with its own type and values.
        /// </summary>
        public EventResultValue[] EventResults;
    }
    
    public EventResult[] EventResults;
    
    /// <summary>
    /// アイコン
    /// </summary>
    public Sprite IconSprite;
}
