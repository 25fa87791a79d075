/*
 * Condition that reserves a task as a side effect: it holds only when ReserveAvailableTask
 * succeeds, so evaluating it can already claim a task for the worker.
 */
using GoapBrain;

namespace Game {
    [Common.Group("Game.Worker")]
    class WorkerHasAvailableTask : ComponentConditionResolver<Worker> {
        /**-------------------------------------------------------------------------------------------------------------*/
        public WorkerHasAvailableTask() {}
        /**-------------------------------------------------------------------------------------------------------------*/
        protected override bool Resolve(GoapAgent agent) {
            base.Resolve(agent);
            return CachedComponent.ReserveAvailableTask();
        }
    }
}
