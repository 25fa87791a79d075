// Stands in for the engine's UI graphics (UnityEngine.UI): Graphic, Text, Image, RawImage; they hold what they are given.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Base of the drawn UI elements.</summary>
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        /// <summary>Tint of the element.</summary>
        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        /// <summary>Whether the element takes pointer hits.</summary>
        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        /// <summary>The RectTransform of the element's object.</summary>
        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    /// <summary>A graphic that masks can clip.</summary>
    public abstract class MaskableGraphic : Graphic
    {
    }

    /// <summary>A text label.</summary>
    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private FontStyle m_FontStyle;

        /// <summary>The text shown.</summary>
        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }

        /// <summary>Normal, bold or italic.</summary>
        public FontStyle fontStyle
        {
            get { return m_FontStyle; }
            set { m_FontStyle = value; }
        }
    }

    /// <summary>A sprite image.</summary>
    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;

        /// <summary>The sprite shown.</summary>
        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }
    }

    /// <summary>A texture image.</summary>
    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        [SerializeField] private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        /// <summary>The texture shown.</summary>
        public Texture texture
        {
            get { return m_Texture; }
            set { m_Texture = value; }
        }

        /// <summary>The part of the texture shown, in 0..1 texture coordinates.</summary>
        public Rect uvRect
        {
            get { return m_UVRect; }
            set { m_UVRect = value; }
        }
    }
}
