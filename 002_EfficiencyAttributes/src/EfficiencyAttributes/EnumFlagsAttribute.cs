/*
 * Repeatable, inherited field rewrite attribute with no data.
 */
using System;
namespace EfficiencyAttributes
{
    [AttributeUsage(AttributeTargets.Field,AllowMultiple = true,Inherited = true)]
    public class EnumFlagsAttribute:RewriteAttribute
    {
        public EnumFlagsAttribute()
        {
        }
    }
}
