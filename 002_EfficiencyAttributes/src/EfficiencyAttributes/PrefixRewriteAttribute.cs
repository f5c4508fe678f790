namespace EfficiencyAttributes
{
    /// <summary>
    /// attribute to insert something new in prefix label
    /// </summary>
    public abstract class PrefixRewriteAttribute:RewriteAttribute,IArrayElementAttribute
    {
        
    }
}
