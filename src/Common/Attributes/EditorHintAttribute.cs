using System;

namespace Common
{
    /// <summary>
    /// Tells an editor how to present a property, e.g. "Selection". Metadata only.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class EditorHintAttribute : Attribute
    {
        public EditorHintAttribute(string hint)
        {
            Hint = hint;
        }

        public string Hint { get; private set; }
    }
}
