/*
 * Base for atomic actions that work on one Unity component of the agent: Start and OnFail fetch
 * that component once and keep it in CachedComponent for subclasses.
 */
using UnityEngine;

namespace GoapBrain {

    public abstract class ComponentAction<T> : GoapAtomAction where T : Component {

        private T cachedComponent;

        public ComponentAction() {}

        protected T CachedComponent { get {
            return cachedComponent;
        } }

        public override GoapResult Start(GoapAgent agent) {
            CacheComponent(agent);
            return GoapResult.SUCCESS;
        }

        public override void OnFail(GoapAgent agent) {
            CacheComponent(agent);
        }

        /// <summary>
        /// The lookup runs only while nothing is cached; after that the stored component is
        /// returned, whatever agent is passed.
        /// </summary>
        private void CacheComponent(GoapAgent agent) {
            if (cachedComponent == null) {
                cachedComponent = agent.GetComponent<T>();
                Assertion.AssertNotNull(cachedComponent);
            }
        }
    }
}
