using System;
using System.Collections.Generic;
using UnityEngine;

namespace GALDARA.Talk
{
    /// <summary>
    /// Process-wide hub that hands talk commands to the listeners registered for their type.
    /// </summary>
    public class TalkSystemCommandCenter
    {
        private static TalkSystemCommandCenter instance;
        public static TalkSystemCommandCenter I => instance ?? (instance = new TalkSystemCommandCenter());

        private readonly Dictionary<TalkCommandType, Action<TalkSystemCommandData>> listenerDic = new Dictionary<TalkCommandType, Action<TalkSystemCommandData>>(32);

        public void AddCommandListener(TalkCommandType commandType, Action<TalkSystemCommandData> listener)
        {
            listenerDic.TryGetValue(commandType, out var current);
            listenerDic[commandType] = current + listener;
        }

        public void RemoveCommandListener(TalkCommandType commandType, Action<TalkSystemCommandData> listener)
        {
            if (listenerDic.TryGetValue(commandType, out var current))
            {
                listenerDic[commandType] = current - listener;
            }
        }

        /// <summary>
        /// Listeners always get a non-null args array. A command type nobody listens to is passed over.
        /// </summary>
        public void Dispatch(TalkCommandType commandType, GameObject sender = null, GameObject receiver = null, object[] args = null)
        {
            if (listenerDic.TryGetValue(commandType, out var listeners) && listeners != null)
            {
                listeners(new TalkSystemCommandData(commandType, sender, receiver, args ?? new object[0]));
            }
        }
    }
}
