using GoapBrain;

namespace Game {
    /// <summary>
    /// Finishes the worker's task, as a food crate set down in the kitchen does its carry task.
    /// </summary>
    [Common.Group("Game.Worker")]
    class FinishWorkerTask : ComponentAction<Worker> {

        /**============================================================================================================*/
        public override GoapResult Start(GoapAgent agent) {
            base.Start(agent);
            if (!CachedComponent.HasTask) {
                return GoapResult.FAILED;
            }
            CachedComponent.MarkCurrentTaskAsDone();
            return GoapResult.SUCCESS;
        }
    }
}
