// Stands in for the engine's colour value types (Color) and ColorUtility.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>An RGBA colour with float components in 0..1.</summary>
    [Serializable]
    public struct Color : IEquatable<Color>
    {
        /// <summary>Red.</summary>
        public float r;
        /// <summary>Green.</summary>
        public float g;
        /// <summary>Blue.</summary>
        public float b;
        /// <summary>Alpha.</summary>
        public float a;

        /// <summary>Creates a colour from its components.</summary>
        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        /// <summary>Opaque white.</summary>
        public static Color white => new Color(1f, 1f, 1f, 1f);
        /// <summary>Opaque red.</summary>
        public static Color red => new Color(1f, 0f, 0f, 1f);
        /// <summary>Opaque green.</summary>
        public static Color green => new Color(0f, 1f, 0f, 1f);
        /// <summary>Opaque blue.</summary>
        public static Color blue => new Color(0f, 0f, 1f, 1f);
        /// <summary>The engine's yellow (1, 0.92, 0.016).</summary>
        public static Color yellow => new Color(1f, 0.921568632f, 0.0156862754f, 1f);

        /// <summary>Linear interpolation, t clamped to 0..1.</summary>
        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public static bool operator ==(Color a, Color b) => a.Equals(b);
        public static bool operator !=(Color a, Color b) => !a.Equals(b);

        /// <summary>Exact component equality.</summary>
        public bool Equals(Color other) => r.Equals(other.r) && g.Equals(other.g) && b.Equals(other.b) && a.Equals(other.a);
        /// <summary>Exact component equality.</summary>
        public override bool Equals(object other) => other is Color c && Equals(c);
        /// <summary>Hash of the components.</summary>
        public override int GetHashCode() => HashCode.Combine(r, g, b, a);
        /// <summary>"RGBA(r, g, b, a)" with three decimals, as the engine prints it.</summary>
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    /// <summary>Colour helpers.</summary>
    public static class ColorUtility
    {
        /// <summary>Parses "#RGB", "#RRGGBB", "#RGBA" or "#RRGGBBAA".</summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0f, 0f, 0f, 1f);
            if (string.IsNullOrEmpty(htmlString) || htmlString[0] != '#')
            {
                return false;
            }
            string hex = htmlString.Substring(1);
            if (hex.Length == 3 || hex.Length == 4)
            {
                string wide = "";
                foreach (char ch in hex)
                {
                    wide += new string(ch, 2);
                }
                hex = wide;
            }
            if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v))
            {
                return false;
            }
            if (hex.Length == 6)
            {
                v = (v << 8) | 0xFF;
            }
            color = new Color((v >> 24) / 255f, (byte)(v >> 16) / 255f, (byte)(v >> 8) / 255f, (byte)v / 255f);
            return true;
        }
    }
}
