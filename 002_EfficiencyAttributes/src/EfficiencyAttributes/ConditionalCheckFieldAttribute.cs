/*
 * Repeatable field decorator that holds the name of a check method and how a failed check is
 * shown: a presentation type, a pass color flag and a message.
 */
using System;

namespace EfficiencyAttributes
{
    [AttributeUsage(AttributeTargets.Field,AllowMultiple = true,Inherited = true)]
    public class ConditionalCheckFieldAttribute : DecoratorAttribute, IArrayElementAttribute
    {
        /// <summary>
        /// Stored as given; nothing here checks that a member with this name exists.
        /// </summary>
        public string checkFuncName;
        public PresentationType presentationType;
        /// <summary>
        /// Empty by default.
        /// </summary>
        public string checkFailedMessage;
        /// <summary>
        /// True unless the caller passes false.
        /// </summary>
        public bool showPassColor;
        public ConditionalCheckFieldAttribute(string targetCheckFuncName, PresentationType presentationType = PresentationType.Error, bool showPassColor = true, string checkFailedMessage = "")
        {
            this.checkFuncName = targetCheckFuncName;
            this.showPassColor = showPassColor;
            this.presentationType = presentationType;
            this.checkFailedMessage = checkFailedMessage;
        }
    }

    /// <summary>
    /// How a failed check is reported.
    /// </summary>
    public enum PresentationType
    {
        /// <summary>
        /// This is the only value, and it is the constructor's default.
        /// </summary>
        Error,
    }
}
