using System;

namespace EfficiencyAttributes
{
/// <summary>
/// Holds the names to show for each array element.
/// </summary>
[AttributeUsage(AttributeTargets.Field,AllowMultiple = true,Inherited = true)]
    public class EnumArrayAttribute :RewriteAttribute
    {
        public string[] ElementNames { get; private set; }

        public EnumArrayAttribute(params string[] arr):base()
        {
            // The array is stored by reference; with no arguments it is empty, not null.
            ElementNames = arr;
        }
    }

}
