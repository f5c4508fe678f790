using System;

namespace EfficiencyAttributes
{
[AttributeUsage(AttributeTargets.Field,Inherited = true,AllowMultiple = true)]
    public class ConditionalMethodAttribute:ConditionerAttribute
    {
        /// <summary>
        /// Takes the same arguments as ConditionalFieldAttribute plus a description, and keeps none
        /// of them; the attribute targets fields only.
        /// </summary>
        public ConditionalMethodAttribute(string propertyToCheck, object compareValue = null,
            ConditionerCompareType compareType = ConditionerCompareType.Equal, string description = "")
        {

        }
    }
}
