/*
 * Base for condition checks that compute once and then cache. IsMet calls Resolve only on the
 * first call after construction or Reset, and later calls return the stored answer even for
 * another agent.
 */
namespace GoapBrain {

    public abstract class ConditionResolver {

        private bool resolved;
        private bool conditionMet;

        public ConditionResolver() {
            Reset();
        }
        
        /// <summary>
        /// Clears the cache, so the next IsMet call runs Resolve again.
        /// </summary>
        public void Reset() {
            resolved = false;
            conditionMet = false;
        }

        public bool IsMet(GoapAgent agent) {
            if (!resolved) {
                conditionMet = Resolve(agent);
                resolved = true;
            }
            return conditionMet;
        }

        protected abstract bool Resolve(GoapAgent agent);

        public bool Resolved { get {
            return resolved;
        } }
    }
}
