/*
 * Moves a worker along a path from the tile under it to the tile at targetTilePos, with the
 * worker's reachability aimed at its task tile. Start caches the worker and initialises the
 * path-mover base once. Update passes the base result through and, on failure, records the current
 * task as failed.
 */
using JalnoRix.AStar;
using Common;
using Common.Math;

namespace Game {
    /// <summary>
    /// Action to move a worker to a target tile.
    /// </summary>
    [Common.Group("Game.Worker")]
    class WorkerMoveToTile : PathMoverAction {
        private Worker worker;
        /// <summary>
        /// Must be set before Start; its Value is read on every start.
        /// </summary>
        public NamedIntVector2 targetTilePos {get; set;}

        /**============================================================================================================*/
        public WorkerMoveToTile() {}
        /**============================================================================================================*/
        public override GoapBrain.GoapResult Start(GoapBrain.GoapAgent agent) {
            base.Start(agent);
            if(worker == null) {
                worker = agent.GetComponent<Worker>();
            }
            if(!Initialized) {
                Assertion.AssertNotNull(worker);
                Init(worker.Reachability);
            }
            // Called before SetPath so the search uses the current task's tile as the reachability
            // target.
            worker.PrepareReachability();
            var grid = TileUtils.ResolveTileGrid();
            var start = grid.ResolveTileAtWorld(CachedComponent.WorldPosition);
            var goal = grid.GetTile(targetTilePos.Value);
            SetPath(start, goal);
            Begin();
            return GoapBrain.GoapResult.RUNNING;
        }

        /**============================================================================================================*/
        public override GoapBrain.GoapResult Update(GoapBrain.GoapAgent agent) {
            var result = base.Update(agent);
            if(result == GoapBrain.GoapResult.FAILED) {
                // Path has been registered as unreachable, so worker can mark it as failed
                if(agent.IsDebug) {
                    if(worker.HasTask) {
                        if(worker.Task.TaskType == TaskType.OBJECT) {
                            UnityEngine.Debug.Log("Failed Task: " + worker.Task.ObjectData.TileData.Id);
                        }
                    }
                }
                // Every failed update adds the task to the failed list, whether or not debug
                // logging ran.
                worker.AddCurrentTaskToFailed();
            }
            return result;
        }


    }
}
