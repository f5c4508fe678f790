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

        /// <summary>
        /// Names the elements after the enum's members; fixedLength is not stored.
        /// </summary>
        public EnumArrayAttribute(Type enumType, bool fixedLength = true) : this(Enum.GetNames(enumType))
        {
        }

        /// <summary>
        /// enumTypeMemberName names the member that gives the enum type; fixedLength is not stored.
        /// </summary>
        public EnumArrayAttribute(string enumTypeMemberName, bool fixedLength) : this(enumTypeMemberName)
        {
        }
    }

}
