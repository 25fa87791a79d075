namespace Common
{
    /// <summary>
    /// A bool game variable. Creating it only keeps the name, so it can sit in a static field;
    /// each Value read looks the variable up in GameVariables.
    /// </summary>
    public class BoolGameVariable : GameVariable
    {
        /// <summary>
        /// Refers to the variable with the name.
        /// </summary>
        public BoolGameVariable(string name) : base(name)
        {
        }

        /// <summary>
        /// The variable's current value.
        /// </summary>
        public bool Value
        {
            get { return bool.Parse(Text); }
        }
    }
}
