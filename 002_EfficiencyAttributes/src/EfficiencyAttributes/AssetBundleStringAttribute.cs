/*
 * Repeatable, inherited field attribute built on ContentRewriteAttribute that stores no data.
 */
using System;
namespace EfficiencyAttributes
{
    [AttributeUsage(AttributeTargets.Field,AllowMultiple = true,Inherited = true)]
    public class AssetBundleStringAttribute : ContentRewriteAttribute, IArrayElementAttribute
    {
        public AssetBundleStringAttribute()
        { }
    }
}
