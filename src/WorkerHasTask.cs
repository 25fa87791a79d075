/*
 * Condition that holds while the worker already has a task; unlike WorkerHasAvailableTask it does
 * not try to reserve one.
 */
using GoapBrain;

namespace Game {
    [Common.Group("Game.Worker")]
    class WorkerHasTask : ComponentConditionResolver<Worker> {
        /**-------------------------------------------------------------------------------------------------------------*/
        public WorkerHasTask() {
        }
        /**-------------------------------------------------------------------------------------------------------------*/
        protected override bool Resolve(GoapAgent agent) {
            base.Resolve(agent);
            return CachedComponent.HasTask;
        }
    }
}
