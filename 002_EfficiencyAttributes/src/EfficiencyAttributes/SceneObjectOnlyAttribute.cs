/*
 * Repeatable field decorator with no data that is also an IArrayElementAttribute.
 */
using System;

namespace EfficiencyAttributes
{
    [AttributeUsage(AttributeTargets.Field,AllowMultiple = true,Inherited = true)]
    public class SceneObjectOnlyAttribute:DecoratorAttribute,IArrayElementAttribute
    {
        public SceneObjectOnlyAttribute()
        {
        }
    }
}
