using System.Globalization;

namespace Common
{
    /// <summary>
    /// A int game variable. Creating it only keeps the name, so it can sit in a static field;
    /// each Value read looks the variable up in GameVariables.
    /// </summary>
    public class IntGameVariable : GameVariable
    {
        /// <summary>
        /// Refers to the variable with the name.
        /// </summary>
        public IntGameVariable(string name) : base(name)
        {
        }

        /// <summary>
        /// The variable's current value.
        /// </summary>
        public int Value
        {
            get { return int.Parse(Text, CultureInfo.InvariantCulture); }
        }
    }
}
