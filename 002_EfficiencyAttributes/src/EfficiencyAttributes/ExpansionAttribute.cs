namespace EfficiencyAttributes
{
    /// <summary>
    /// this attribute need subclass and could add something to the draw
    /// </summary>
    public abstract class ExpansionAttribute : DrawAttribute
    {
        /// <summary>
        /// Sets where the extra content goes relative to the field.
        /// </summary>
        public enum ExpansionType
        {
            Top,
            Bottom
        }

        /// <summary>
        /// TargetExpansionType could be Top or Bottom of original field
        /// </summary>
        public abstract ExpansionType TargetExpansionType { get; }



        /// <summary>
        /// Subclasses must say where they go by overriding TargetExpansionType.
        /// </summary>
        protected ExpansionAttribute() : base()
        {

        }


    }
}
