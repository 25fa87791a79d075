namespace Common
{
    /// <summary>
    /// A string game variable. Creating it only keeps the name, so it can sit in a static field;
    /// each Value read looks the variable up in GameVariables.
    /// </summary>
    public class StringGameVariable : GameVariable
    {
        /// <summary>
        /// Refers to the variable with the name.
        /// </summary>
        public StringGameVariable(string name) : base(name)
        {
        }

        /// <summary>
        /// The variable's current value.
        /// </summary>
        public string Value
        {
            get { return Text; }
        }
    }
}
