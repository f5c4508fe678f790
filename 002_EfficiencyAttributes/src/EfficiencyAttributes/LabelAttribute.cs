/*
 * Field rewrite attribute allowed once per field; the label name is not stored.
 */
using System;

namespace EfficiencyAttributes
{
    [AttributeUsage(AttributeTargets.Field,Inherited = true,AllowMultiple = false)]
    public class LabelAttribute:RewriteAttribute
    {
        public LabelAttribute(string labelName = null)
        {
        }
    }
}
