// Stands in for the engine's frame clock (Time); the frame loop advances it.
namespace UnityEngine
{
    /// <summary>The frame clock.</summary>
    public static class Time
    {
        private static float timeScaleValue = 1f;

        /// <summary>Scaled seconds since the start.</summary>
        public static float time { get; private set; }
        /// <summary>Scaled seconds of the last frame.</summary>
        public static float deltaTime { get; private set; }
        /// <summary>Unscaled seconds since the start.</summary>
        public static float unscaledTime { get; private set; }
        /// <summary>Unscaled seconds of the last frame.</summary>
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>Unscaled seconds since the start.</summary>
        public static float realtimeSinceStartup => unscaledTime;
        /// <summary>Frames run so far.</summary>
        public static int frameCount { get; private set; }

        /// <summary>Speed of scaled time (1 = real time, 0 = paused).</summary>
        public static float timeScale
        {
            get { return timeScaleValue; }
            set { timeScaleValue = value; }
        }

        /// <summary>Moves the clock on by one frame of unscaledDelta real seconds.</summary>
        internal static void Advance(float unscaledDelta)
        {
            unscaledDeltaTime = unscaledDelta;
            deltaTime = unscaledDelta * timeScaleValue;
            time += deltaTime;
            unscaledTime += unscaledDelta;
            frameCount++;
        }

        /// <summary>Back to the start: zero time, zero frames, scale 1.</summary>
        internal static void ResetClock()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            frameCount = 0;
            timeScaleValue = 1f;
        }
    }
}
