namespace EfficiencyAttributes
{
    /// <summary>
    /// attribute to overwrite in the editor field,need subclass
    /// </summary>
    public abstract class ContentRewriteAttribute:RewriteAttribute,IArrayElementAttribute
    {
        
    }
}
