namespace EfficiencyAttributes
{
    /// <summary>
    /// attribute that be subclassed from this class must also be regarded as a interface to rebuild the drawer.
    /// it will cover normal field draw like property field or array draw
    /// </summary>
    public abstract class RewriteAttribute: DrawAttribute,IArrayElementAttribute
    {
        /// <summary>
        /// Protected constructor; usable only through subclasses.
        /// </summary>
        protected RewriteAttribute()
        { }
    }
}
