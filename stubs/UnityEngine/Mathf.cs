// Stands in for the engine's float maths helpers (Mathf).
using System;

namespace UnityEngine
{
    /// <summary>Float maths helpers.</summary>
    public static class Mathf
    {
        /// <summary>Degrees to radians factor.</summary>
        public const float Deg2Rad = (float)Math.PI / 180f;

        /// <summary>Absolute value.</summary>
        public static float Abs(float f) => Math.Abs(f);
        /// <summary>Absolute value.</summary>
        public static int Abs(int value) => Math.Abs(value);
        /// <summary>Smallest integer not below f.</summary>
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
        /// <summary>Largest integer not above f.</summary>
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        /// <summary>Clamps value to min..max.</summary>
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        /// <summary>Clamps value to min..max.</summary>
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        /// <summary>Clamps value to 0..1.</summary>
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);
        /// <summary>Linear interpolation, t clamped to 0..1.</summary>
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        /// <summary>Larger of two.</summary>
        public static float Max(float a, float b) => a > b ? a : b;
        /// <summary>Larger of two.</summary>
        public static int Max(int a, int b) => a > b ? a : b;
        /// <summary>Smaller of two.</summary>
        public static float Min(float a, float b) => a < b ? a : b;
        /// <summary>Smaller of two.</summary>
        public static int Min(int a, int b) => a < b ? a : b;
        /// <summary>Power.</summary>
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        /// <summary>Sine.</summary>
        public static float Sin(float f) => (float)Math.Sin(f);
        /// <summary>Cosine.</summary>
        public static float Cos(float f) => (float)Math.Cos(f);

        /// <summary>2D Perlin noise, about 0..1; the same for the same point.</summary>
        public static float PerlinNoise(float x, float y)
        {
            int xi = (int)Math.Floor(x) & 255, yi = (int)Math.Floor(y) & 255;
            float xf = x - (float)Math.Floor(x), yf = y - (float)Math.Floor(y);
            float u = Fade(xf), v = Fade(yf);
            int aa = Perm[Perm[xi] + yi], ab = Perm[Perm[xi] + yi + 1];
            int ba = Perm[Perm[xi + 1] + yi], bb = Perm[Perm[xi + 1] + yi + 1];
            float x1 = Lerp2(Grad(aa, xf, yf), Grad(ba, xf - 1, yf), u);
            float x2 = Lerp2(Grad(ab, xf, yf - 1), Grad(bb, xf - 1, yf - 1), u);
            return Clamp01((Lerp2(x1, x2, v) + 1f) / 2f);
        }

        private static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);
        private static float Lerp2(float a, float b, float t) => a + (b - a) * t;
        private static float Grad(int hash, float x, float y)
        {
            switch (hash & 3)
            {
                case 0: return x + y;
                case 1: return -x + y;
                case 2: return x - y;
                default: return -x - y;
            }
        }

        private static readonly int[] Perm = BuildPermutation();

        private static int[] BuildPermutation()
        {
            // A fixed shuffle of 0..255 (seeded), doubled so lookups need no wrap.
            var rng = new System.Random(0x5EED);
            int[] p = new int[256];
            for (int i = 0; i < 256; i++)
            {
                p[i] = i;
            }
            for (int i = 255; i > 0; i--)
            {
                int j = rng.Next(i + 1);
                (p[i], p[j]) = (p[j], p[i]);
            }
            int[] doubled = new int[512];
            for (int i = 0; i < 512; i++)
            {
                doubled[i] = p[i & 255];
            }
            return doubled;
        }
    }
}
