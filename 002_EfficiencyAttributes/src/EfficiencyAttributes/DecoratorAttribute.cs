namespace EfficiencyAttributes
{
    /// <summary>
    /// every decorator attribute should be subclassed from this class
    /// </summary>
    public abstract class DecoratorAttribute:EfficiencyAttribute
    {
        /// <summary>
        /// Protected, so only subclasses can construct it.
        /// </summary>
        protected DecoratorAttribute()
        { }
    }
}
