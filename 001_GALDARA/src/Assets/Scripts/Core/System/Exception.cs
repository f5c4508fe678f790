/*
 * Project-level exception type that shadows System.Exception in this namespace and passes every
 * constructor, including the serialization one, straight to the base class.
 */
using System;
using System.Runtime.Serialization;

namespace Assets.Scripts.Core.System
{
    [Serializable]
    internal class Exception : global::System.Exception
    {
        public Exception() : base() { }

        public Exception(string message) : base(message) { }

        public Exception(string message, global::System.Exception innerException) : base(message, innerException) { }

        protected Exception(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
