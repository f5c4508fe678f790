namespace EfficiencyAttributes
{
    /// <summary>
    /// every conditional attribute should be subclassed from this class
    /// </summary>
    public abstract class ConditionerAttribute:EfficiencyAttribute
    {
    }

    /// <summary>
    /// How a conditional attribute compares the checked member with its value.
    /// </summary>
    public enum ConditionerCompareType
    {
        Equal,
        Different,
    }
}
