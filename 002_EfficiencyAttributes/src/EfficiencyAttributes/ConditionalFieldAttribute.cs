using System;

namespace EfficiencyAttributes
{
    [AttributeUsage(AttributeTargets.Field,Inherited = true,AllowMultiple = true)]
    public class ConditionalFieldAttribute:ConditionerAttribute
    {
        /// <summary>
        /// Repeatable ConditionerAttribute for fields whose constructor takes a member name,
        /// compare value and compare type but keeps none of them.
        /// </summary>
        public ConditionalFieldAttribute(string propertyToCheck, object compareValue = null,
            ConditionerCompareType compareType = ConditionerCompareType.Equal)
        {
            
        }
    }
}
