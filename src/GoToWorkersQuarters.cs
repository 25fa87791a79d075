/*
 * Walks a worker toward a random position in its workers' quarters zone and ends early with
 * success once a task can be reserved. Start initialises the path-mover base once, caches the
 * Worker and TaskDoer components, and plans a path from the current tile. Update tries a
 * reservation whenever the 2f countdown runs out and otherwise lets the base move the worker.
 */
using Common.Math;
using JalnoRix.AStar;

namespace Game {
    [Common.Group("Game.Worker")]
    class GoToWorkersQuarters : PathMoverAction {
        private Worker worker;
        private TaskDoer taskDoer;
        private CountdownTimer timer = new CountdownTimer(2f);

        /**============================================================================================================*/
        public GoToWorkersQuarters() {
        }
        /**============================================================================================================*/
        public override GoapBrain.GoapResult Start(GoapBrain.GoapAgent agent) {
            base.Start(agent);

            if(!Initialized) {
                Init(CachedComponent.Reachability);
            }
            if(worker == null) {
                worker = agent.GetComponent<Worker>();
                Assertion.AssertNotNull(worker);
                taskDoer = agent.GetComponent<TaskDoer>();
                Assertion.AssertNotNull(taskDoer);
            }
            var selfTile = TileUtils.ResolveTile(CachedComponent.WorldPosition);
            if(selfTile == null) {
                return GoapBrain.GoapResult.FAILED;
            }
            // The zone must already be resolved, for example by the HasWorkersQuarters condition;
            // a new random target is picked on every start.
            var target = worker.WorkersQuartersZone.GetRandomPosition();
            var targetTile = TileUtils.ResolveTile(target.x, target.y);
            SetPath(selfTile, targetTile);
            Begin();
            // Restarting the countdown here delays the first reservation attempt by a full period
            // after the move begins.
            timer.Reset();
            return GoapBrain.GoapResult.RUNNING;
        }
        /**============================================================================================================*/
        public override GoapBrain.GoapResult Update(GoapBrain.GoapAgent agent) {
            if(CheckTaskReservation()) {
                return GoapBrain.GoapResult.SUCCESS;
            }
            return base.Update(agent);
        }
        /**============================================================================================================*/
        private bool CheckTaskReservation() {
            timer.Update();
            if(timer.HasElapsed()) {
                if(worker.ReserveAvailableTask()) {
                    return true;
                }
                // After a failed reservation the countdown restarts, so attempts are spaced a full
                // period apart.
                timer.Reset();
            }
            return false;
        }
    }
}
