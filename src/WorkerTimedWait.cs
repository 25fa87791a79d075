using Common;
using Common.Math;
using Common.State;
using Common.Utils;
using GoapBrain;
using UnityEngine;

namespace Game {
    /// <summary>
    /// Timed wait that ends early once a task could be reserved; one that runs out clears the
    /// doer's failed tasks, so they are tried again.
    /// </summary>
    [Common.Group("Game.Worker")]
    public class WorkerTimedWait : GameWorldTimedWait {
        /// <summary>
        /// Cached on first start and reused, since the same action instance serves the same agent.
        /// </summary>
        private TaskDoer taskDoer;
        public WorkerTimedWait() {}
        
        /**============================================================================================================*/
        public override GoapResult Start(GoapAgent agent) {
            if(taskDoer == null) {
                taskDoer = agent.GetComponent<TaskDoer>();
            }
            return base.Start(agent);
        }
        /**============================================================================================================*/
        public override GoapResult Update(GoapAgent agent) {
            // Tried every update before the base wait, so a reservable task ends the wait on that
            // same frame.
            if(taskDoer.ReserveAvailableTask()) {
                return GoapResult.SUCCESS;
            }
            GoapResult result = base.Update(agent);
            if(result == GoapResult.SUCCESS) {
                // The wait ran out with nothing to reserve: the tasks given up on are tried again.
                taskDoer.ClearFailedTasks();
            }
            return result;
        }
    }
}
