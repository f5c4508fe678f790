using System;

namespace EfficiencyAttributes
{
    /// <summary>
    /// EfficiencyAttribute is the super class of all EfficiencyAttributes
    /// </summary>
    public abstract class EfficiencyAttribute:Attribute
    {
    }

    /// <summary>
    /// Abstract base for attributes attached to methods, such as MethodButtonAttribute.
    /// </summary>
    public abstract  class MethodAttribute:DrawAttribute
    {
       
    }
}
