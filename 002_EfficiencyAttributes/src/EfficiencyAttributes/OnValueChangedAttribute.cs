/*
 * Empty repeatable field attribute deriving directly from EfficiencyAttribute.
 */
using System;

namespace EfficiencyAttributes
{
    [AttributeUsage(AttributeTargets.Field,AllowMultiple = true,Inherited = true)]
    public class OnValueChangedAttribute:EfficiencyAttribute
    {

    }

}
