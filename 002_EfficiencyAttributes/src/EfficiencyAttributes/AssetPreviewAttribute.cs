using System;

namespace EfficiencyAttributes
{
    /// <summary>
    /// PreviewSize is the size given to the constructor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field,AllowMultiple = true,Inherited = true)]
    public class AssetPreviewAttribute:RewriteAttribute,IArrayElementAttribute
    {
        public float PreviewSize { get; private set; }
        public AssetPreviewAttribute(float previewSize)
        {
            PreviewSize = previewSize;
        }
    }
}
