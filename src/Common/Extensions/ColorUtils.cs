using UnityEngine;

namespace Common
{
    /// <summary>
    /// Shared colours.
    /// </summary>
    public static class ColorUtils
    {
        /// <summary>Opaque white.</summary>
        public static readonly Color WHITE = new Color(1, 1, 1, 1);

        /// <summary>Opaque black.</summary>
        public static readonly Color BLACK = new Color(0, 0, 0, 1);

        /// <summary>Opaque red.</summary>
        public static readonly Color RED = new Color(1, 0, 0, 1);

        /// <summary>Opaque green.</summary>
        public static readonly Color GREEN = new Color(0, 1, 0, 1);

        /// <summary>Opaque yellow.</summary>
        public static readonly Color YELLOW = new Color(1, 1, 0, 1);

        /// <summary>
        /// A colour from 0..255 components.
        /// </summary>
        public static Color NewColor(int r, int g, int b, int a)
        {
            return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
        }
    }
}
