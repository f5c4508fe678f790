/*
 * Serializable pair of a talk command type and its string parameters, the element type of
 * TalkAsset's command array.
 */
using System;
using UnityEngine;

namespace GALDARA.Talk
{
    [Serializable]
    public class TalkCommand
    {
        public TalkCommandType CommandType;
        public string[] Params;
        public TalkCommand(TalkCommandType commandType, string[] args)
        {
            CommandType = commandType;
            Params = args;
        }
    }
}
