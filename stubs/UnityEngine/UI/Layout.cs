// Stands in for the engine's UI layout (UnityEngine.UI: LayoutGroup, GridLayoutGroup, ScrollRect) and Canvas, RectTransform.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Base of the components that place their children.</summary>
    public abstract class LayoutGroup : UIBehaviour
    {
    }

    /// <summary>Places its children on a grid of constraintCount columns or rows.</summary>
    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] private int m_ConstraintCount = 2;

        /// <summary>The number of columns or rows, at least 1.</summary>
        public int constraintCount
        {
            get { return m_ConstraintCount; }
            set { m_ConstraintCount = Mathf.Max(1, value); }
        }
    }

    /// <summary>A scrolled view.</summary>
    public class ScrollRect : UIBehaviour
    {
    }
}

namespace UnityEngine
{
    /// <summary>The root of a UI tree.</summary>
    public sealed class Canvas : Behaviour
    {
        [SerializeField] private Camera m_WorldCamera;

        /// <summary>The camera that shows the canvas.</summary>
        public Camera worldCamera
        {
            get { return m_WorldCamera; }
            set { m_WorldCamera = value; }
        }

        /// <summary>Brings the layout up to date; nothing is laid out here.</summary>
        public static void ForceUpdateCanvases()
        {
        }
    }

    /// <summary>The transform of a UI object: a rectangle placed against its parent.</summary>
    public sealed class RectTransform : Transform
    {
        /// <summary>Width or height.</summary>
        public enum Axis
        {
            /// <summary>Width.</summary>
            Horizontal,
            /// <summary>Height.</summary>
            Vertical
        }

        /// <summary>Position of the pivot against the anchors.</summary>
        public Vector2 anchoredPosition { get; set; }

        /// <summary>Size against the anchors.</summary>
        public Vector2 sizeDelta { get; set; }

        /// <summary>Sets the width or the height.</summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 delta = sizeDelta;
            delta[(int) axis] = size;
            sizeDelta = delta;
        }
    }
}
