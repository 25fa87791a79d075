/*
 * Base for resolvers that read one component of the agent: the base Resolve only caches it and
 * answers false. Subclasses must call it or CacheComponent before reading CachedComponent, which
 * is null until then.
 */
using UnityEngine;

namespace GoapBrain {

    public abstract class ComponentConditionResolver<T> : ConditionResolver where T : Component {

        private T cachedComponent;

        protected ComponentConditionResolver() {}

        protected T CachedComponent { get {
            return cachedComponent;
        } }

        protected override bool Resolve(GoapAgent agent) {
            CacheComponent(agent);
            return false;
        }

        /// <summary>
        /// Asserts that the component exists, passing the agent's GameObject as context for the
        /// failure.
        /// </summary>
        protected void CacheComponent(GoapAgent agent) {
            if (cachedComponent == null) {
                cachedComponent = agent.GetComponent<T>();
                Assertion.AssertNotNull(cachedComponent, agent.gameObject);
            }
        }
    }
}
