/*
 * Field rewrite attribute marked Obsolete; Drag is a public flag that can be set where the
 * attribute is applied.
 */
using System;

namespace EfficiencyAttributes
{
    [AttributeUsage(AttributeTargets.Field,AllowMultiple = true,Inherited = true)]
    [Obsolete("this attribute has not been finished yet")]
    public class ReorderableArrayAttribute:RewriteAttribute
    { 
        public bool Drag { get; set; }
    }
}
