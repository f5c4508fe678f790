using System;

namespace EfficiencyAttributes
{
    /// <summary>
    /// A marker; it carries no data, and the label is not stored.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method,AllowMultiple = true,Inherited = true)]
    public class MethodButtonAttribute : MethodAttribute
    {
        public MethodButtonAttribute(string label = "")
        { }

    }

}
