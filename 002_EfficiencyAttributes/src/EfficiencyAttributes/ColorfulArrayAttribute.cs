/*
 * Repeatable field decorator with no data that is also an IArrayElementAttribute.
 */
using System;

namespace EfficiencyAttributes
{
    [AttributeUsage(AttributeTargets.Field,Inherited = true,AllowMultiple = true)]
    public class ColorfulArrayAttribute:DecoratorAttribute,IArrayElementAttribute
    {
        public ColorfulArrayAttribute()
        { }
    }
}
