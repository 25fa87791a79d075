/*
 * Copies the worker's real-time work duration for its current task into the result value and
 * succeeds in the same call.
 */
using Common;

namespace Game {
    [Common.Group("Game.Worker")]
    class GetWorkDurationOnCurrentTask : GoapBrain.ComponentAction<Worker> {

        /**============================================================================================================*/
        public GetWorkDurationOnCurrentTask() {
        }

        /// <summary>
        /// Start writes into this object's Value instead of replacing the object, so it has to be
        /// assigned before the action starts.
        /// </summary>
        [Common.EditorHint("Selection")]
        public NamedFloat result {
            get;
            set;
        }
        /**============================================================================================================*/
        public override GoapBrain.GoapResult Start(GoapBrain.GoapAgent agent) {
            base.Start(agent);
            result.Value = CachedComponent.WorkDurationOnCurrentTask;
            return GoapBrain.GoapResult.SUCCESS;
        }
    }
}
