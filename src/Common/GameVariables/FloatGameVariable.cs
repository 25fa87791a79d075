using System.Globalization;

namespace Common
{
    /// <summary>
    /// A float game variable. Creating it only keeps the name, so it can sit in a static field;
    /// each Value read looks the variable up in GameVariables.
    /// </summary>
    public class FloatGameVariable : GameVariable
    {
        /// <summary>
        /// Refers to the variable with the name.
        /// </summary>
        public FloatGameVariable(string name) : base(name)
        {
        }

        /// <summary>
        /// The variable's current value.
        /// </summary>
        public float Value
        {
            get { return float.Parse(Text, CultureInfo.InvariantCulture); }
        }
    }
}
