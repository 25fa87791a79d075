using System.Collections.Generic;

namespace Common.Time
{
    /// <summary>
    /// The shared set of named timelines, such as "WorldTimeline" and "UiTimeline".
    /// </summary>
    public class TimeReferencePool
    {
        private static TimeReferencePool INSTANCE;

        private readonly Dictionary<string, TimeReference> references = new Dictionary<string, TimeReference>();

        public static TimeReferencePool GetInstance()
        {
            if (INSTANCE == null)
            {
                INSTANCE = new TimeReferencePool();
            }
            return INSTANCE;
        }

        /// <summary>
        /// Adds a timeline at scale 1; one already added under the name is kept as it is, so a
        /// scene loaded again does not replace references others hold.
        /// </summary>
        public void Add(string name)
        {
            if (!references.ContainsKey(name))
            {
                references[name] = new TimeReference(name);
            }
        }

        /// <summary>
        /// The timeline with the name, or null if none was added.
        /// </summary>
        public TimeReference Get(string name)
        {
            TimeReference reference;
            references.TryGetValue(name, out reference);
            return reference;
        }
    }
}
