/*
 * Field prefix-rewrite attribute whose constructor receives min and max but assigns neither, so
 * Min and Max read 0.
 */
using System;

namespace EfficiencyAttributes
{
    [AttributeUsage(AttributeTargets.Field,AllowMultiple = true,Inherited = true)]
public class SliderAttribute : PrefixRewriteAttribute
{
    public float Min { get; private set; }
    public float Max { get; private set; }
    public SliderAttribute(float min, float max)
    {

    }
}
}
