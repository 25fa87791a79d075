// Stands in for the engine's small enums and value types used by the game (KeyCode, FontStyle, texture settings, Rect, LayerMask).
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>Keyboard keys (engine values): those the code names, plus letters and digits for inspector-set hotkeys.</summary>
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Comma = 44,
        Period = 46,
        Slash = 47,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
    }

    /// <summary>Text font styles.</summary>
    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
    }

    /// <summary>Texture pixel formats.</summary>
    public enum TextureFormat
    {
        ARGB32 = 5,
        BGRA32 = 14,
    }

    /// <summary>Texture sampling modes.</summary>
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
    }

    /// <summary>Texture edge modes.</summary>
    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
    }

    /// <summary>A rectangle by position and size.</summary>
    [Serializable]
    public struct Rect
    {
        /// <summary>Left.</summary>
        public float x { get; set; }
        /// <summary>Bottom.</summary>
        public float y { get; set; }
        /// <summary>Width.</summary>
        public float width { get; set; }
        /// <summary>Height.</summary>
        public float height { get; set; }

        /// <summary>Creates a rectangle.</summary>
        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        /// <summary>"(x:.., y:.., width:.., height:..)" as the engine prints it.</summary>
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
    }

    /// <summary>Layer lookups.</summary>
    public struct LayerMask
    {
        // The engine's built-in layers, then the game's "World" layer.
        private static readonly string[] Layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "World" };

        /// <summary>The index of the named layer, or -1.</summary>
        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(Layers, layerName);
    }
}
