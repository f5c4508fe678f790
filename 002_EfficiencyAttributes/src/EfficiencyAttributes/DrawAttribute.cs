namespace EfficiencyAttributes
{
    /// <summary>
    /// DrawAttribute is the base attribute to finish the editor draw
    /// </summary>
    public abstract class DrawAttribute:EfficiencyAttribute
    {
        /// <summary>
        /// Protected; only subclasses construct it.
        /// </summary>
        protected DrawAttribute() { }
    }
}
