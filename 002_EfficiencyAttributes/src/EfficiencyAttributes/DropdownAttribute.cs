/*
 * Declares a field rewrite attribute, an empty IDropdownList interface and a sealed generic class
 * that implements it.
 */
using System;

namespace EfficiencyAttributes
{
    [AttributeUsage(AttributeTargets.Field,AllowMultiple = true,Inherited = true)]
public class DropdownAttribute : RewriteAttribute
{
    /// <summary>
    /// Get-only and never assigned, so it reads null.
    /// </summary>
    public object[] Values { get; }

    public DropdownAttribute()
    {
    }
}

public interface IDropdownList
{
}
public sealed class DropdownList<T> : IDropdownList
{
}
}
