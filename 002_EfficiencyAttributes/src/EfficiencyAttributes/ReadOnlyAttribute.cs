/*
 * Repeatable, inherited field decorator with no data.
 */
using System;

namespace EfficiencyAttributes
{
    [AttributeUsage(AttributeTargets.Field,Inherited = true,AllowMultiple = true)]
    public class ReadOnlyAttribute : DecoratorAttribute
    {
        public ReadOnlyAttribute() { }
    }
}
