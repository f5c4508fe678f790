namespace EfficiencyAttributes
{
    /// <summary>
    /// this attribute need subclass and overwrite origin GUI with custom GUI
    /// </summary>
    public abstract class FrontAccessoryAttribute : RewriteAttribute, IArrayElementAttribute
    {
    }
}
