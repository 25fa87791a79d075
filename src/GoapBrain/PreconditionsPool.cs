using System.Collections.Generic;

namespace GoapBrain
{
    /// <summary>
    /// The condition resolvers of one domain by condition name. A name without a resolver counts
    /// as false, so only actions can make it true.
    /// </summary>
    internal class PreconditionsPool
    {
        private readonly Dictionary<string, ConditionResolver> resolvers = new Dictionary<string, ConditionResolver>();

        /// <summary>
        /// A second resolver for the same name replaces the first.
        /// </summary>
        public void Add(string conditionName, ConditionResolver resolver)
        {
            resolvers[conditionName] = resolver;
        }

        public bool IsMet(GoapAgent agent, string conditionName)
        {
            ConditionResolver resolver;
            if (!resolvers.TryGetValue(conditionName, out resolver))
            {
                return false;
            }
            return resolver.IsMet(agent);
        }

        /// <summary>
        /// Forgets every cached result, so the next planning pass sees the world as it is now.
        /// </summary>
        public void Reset()
        {
            foreach (ConditionResolver resolver in resolvers.Values)
            {
                resolver.Reset();
            }
        }
    }
}
