/*
 * Condition that holds when the worker has a usable workers' quarters zone; it first lets the
 * worker query for one, which is skipped while the stored zone is still usable.
 */
using GoapBrain;

namespace Game {
    [Common.Group("Game.Worker")]
    class HasWorkersQuarters : ComponentConditionResolver<Worker> {

        /**-------------------------------------------------------------------------------------------------------------*/
        public HasWorkersQuarters() {}
        /**-------------------------------------------------------------------------------------------------------------*/
        protected override bool Resolve(GoapAgent agent) {
            base.Resolve(agent);
            CachedComponent.ResolveWorkersQuarters();
            return CachedComponent.HasWorkersQuarters();
        }
    }
}
