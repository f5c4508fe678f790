using UnityEngine;

namespace GALDARA.Talk
{
    /// <summary>
    /// One dispatched talk command: its type, who sent it, who it is for, and its arguments.
    /// </summary>
    public class TalkSystemCommandData
    {
        public readonly TalkCommandType commandType;
        public readonly GameObject sender;
        public readonly GameObject receiver;
        public readonly object[] args;

        public TalkSystemCommandData(TalkCommandType commandType, GameObject sender, GameObject receiver, object[] args)
        {
            this.commandType = commandType;
            this.sender = sender;
            this.receiver = receiver;
            this.args = args;
        }
    }
}
