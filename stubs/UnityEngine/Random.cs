// Stands in for the engine's random numbers (Random); seedable.
namespace UnityEngine
{
    /// <summary>The shared random source.</summary>
    public static class Random
    {
        private static System.Random source = new System.Random();

        /// <summary>Restarts the sequence from a seed.</summary>
        public static void InitState(int seed)
        {
            source = new System.Random(seed);
        }

        /// <summary>A float in 0..1, both inclusive.</summary>
        public static float value => (float)(source.Next(0, 16777217) / 16777216.0);

        /// <summary>A float in min..max, both inclusive.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        /// <summary>An int in min..max-1 (max exclusive; min when max is not above it).</summary>
        public static int Range(int min, int max) => max > min ? source.Next(min, max) : min;
    }
}
