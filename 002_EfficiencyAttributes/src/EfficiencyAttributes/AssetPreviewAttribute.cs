using System;

namespace EfficiencyAttributes
{
    /// <summary>
    /// PreviewSize is never assigned, so it stays 0.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field,AllowMultiple = true,Inherited = true)]
    public class AssetPreviewAttribute:RewriteAttribute,IArrayElementAttribute
    {
        public float PreviewSize { get; private set; }
        public AssetPreviewAttribute()
        {

        }
    }
}
