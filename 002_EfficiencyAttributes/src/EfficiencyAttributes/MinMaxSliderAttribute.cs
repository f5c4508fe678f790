/*
 * Field prefix-rewrite attribute with Min and Max; no constructor sets them, so both read 0.
 */
using System;

namespace EfficiencyAttributes
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
    public class MinMaxSliderAttribute : PrefixRewriteAttribute
    {
        public float Min { get; private set; }

        public float Max { get; private set; }
    }
}
