/*
 * Repeatable field decorator whose constructor takes a tooltip string but does not keep it.
 */
using System;

namespace EfficiencyAttributes
{

[AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
    public class InfoBoxAttribute : DecoratorAttribute
    {
        public InfoBoxAttribute(string tooltip) 
        { 
            
        }
    }
}
