// Stands in for TextMesh Pro's UI text (TMPro: TMP_Text, TextMeshProUGUI); it holds what it is given.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>Base of the TextMesh Pro texts.</summary>
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string m_text = "";

        /// <summary>The text shown.</summary>
        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }
    }

    /// <summary>A TextMesh Pro text on a canvas.</summary>
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
