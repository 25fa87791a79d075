// Stands in for the engine's TextAsset: a text file assigned in the inspector (the start gives the text).
namespace UnityEngine
{
    /// <summary>A text file asset.</summary>
    public sealed class TextAsset : Object
    {
        private readonly string textValue;

        /// <summary>An asset holding text.</summary>
        public TextAsset(string text)
        {
            textValue = text;
        }

        /// <summary>The file's text.</summary>
        public string text
        {
            get { return textValue; }
        }
    }
}
