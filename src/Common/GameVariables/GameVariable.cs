namespace Common
{
    /// <summary>
    /// A game variable by name; its subclasses read the value as their type.
    /// </summary>
    public abstract class GameVariable
    {
        private readonly string name;

        /// <summary>
        /// Keeps the name only; the value is looked up on each read.
        /// </summary>
        protected GameVariable(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// The variable's value as written in the data file.
        /// </summary>
        protected string Text
        {
            get { return GameVariables.Get(name); }
        }
    }
}
