namespace Common.Time
{
    /// <summary>
    /// A named timeline running at its own scale of the engine's frame time; 0 pauses it.
    /// </summary>
    public class TimeReference
    {
        public TimeReference(string name)
        {
            Name = name;
            TimeScale = 1f;
        }

        public string Name { get; private set; }

        public float TimeScale { get; set; }

        /// <summary>
        /// The engine's frame time times TimeScale.
        /// </summary>
        public float DeltaTime
        {
            get { return UnityEngine.Time.deltaTime * TimeScale; }
        }
    }
}
