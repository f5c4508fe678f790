/*
 * Repeatable field decorator declaring a member name, a compare value and a compare type. Its
 * constructor assigns none of them, so they keep their defaults of null and Equal.
 */
using System;

namespace EfficiencyAttributes
{
    [AttributeUsage(AttributeTargets.Field,AllowMultiple = true,Inherited = true)]
    public class ConditionalFieldActiveAttribute:DecoratorAttribute
    {
        public string Description { get; protected set; }
        public string PropertyToCheck;
        public object CompareValue;
        public ConditionerCompareType CompareType;
        public ConditionalFieldActiveAttribute(string propertyToCheck, object compareValue = null,
            ConditionerCompareType compareType = ConditionerCompareType.Equal)
        { 
      
        }
    }
}
