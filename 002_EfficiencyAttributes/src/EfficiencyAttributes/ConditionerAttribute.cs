namespace EfficiencyAttributes
{
    /// <summary>
    /// every conditional attribute should be subclassed from this class
    /// </summary>
    public abstract class ConditionerAttribute:EfficiencyAttribute
    {
    }
}
