namespace Game
{
    /// <summary>
    /// Base for the per-grant conditions. Subclasses are built by reflection through an empty
    /// constructor, and their properties are filled from configured named values.
    /// </summary>
    public abstract class GrantRequirement
    {
        /// <summary>
        /// Whether the requirement is met.
        /// </summary>
        public abstract bool IsMet();

        public abstract string Description
        {
            get;
        }
    }
}
