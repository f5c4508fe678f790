/*
 * Field button attribute built on MethodButtonAttribute; its constructor ignores both names, and
 * SourceType can be set only inside its assembly.
 */
using System;

namespace EfficiencyAttributes
{
    [AttributeUsage(AttributeTargets.Field,AllowMultiple = true,Inherited = true)]
    public class PropertyButtonAttribute:MethodButtonAttribute
    {
        public Type SourceType { get; internal set; }
        public PropertyButtonAttribute(string sourceEnumType, string refFieldName):base()
        { }
    }
}
