/*
 * Walks a character to a tile accepted by UnblockedTileIdentifier. Restart finds the tile under
 * the character, has the RESOLVE_PATH_WITH_GOAL_IDENTIFIER signal fill the reused path, and starts
 * the path mover on it. Update advances the mover each tick, succeeds when it is done, and calls
 * Restart again after a failed move.
 */
using Common.Math;
using Common.Query;
using Common.Signal;
using JalnoRix.AStar;
using UnityEngine;

namespace Game {
    [Common.Group("Game.Character")]
    class GoToUnblockedSpace : GoapBrain.ComponentAction<Character> {

        private AStarPath<Tile> path = new AStarPath<Tile>();
        /// <summary>
        /// The mover's reachability, which ignores blockers, is also handed to the path search, so
        /// planning and movement follow the same rule.
        /// </summary>
        private PathMover pathMover = new PathMover("Worker", IgnoreBlockerReachability.Instance);
        /**============================================================================================================*/
        public GoToUnblockedSpace() {
        }
        /**============================================================================================================*/
        public override GoapBrain.GoapResult Start(GoapBrain.GoapAgent agent) {
            base.Start(agent);
            // Restart returns only FAILED or RUNNING, so a found path always leaves the action
            // running.
            if(Restart() == GoapBrain.GoapResult.FAILED) {
                return GoapBrain.GoapResult.FAILED;
            }
            return GoapBrain.GoapResult.RUNNING;
        }
        /**============================================================================================================*/
        private GoapBrain.GoapResult Restart() {
            Tile tile = null;
            var request = QuerySystem.Start("GetTileAtWorld");
            request.AddParameter("Position", CachedComponent.WorldPosition);
            tile = QuerySystem.Complete<Tile>(request);

            var signal = GameSignals.RESOLVE_PATH_WITH_GOAL_IDENTIFIER;
            signal.ClearParameters();
            signal.AddParameter("Path", path);
            signal.AddParameter("Start", tile);
            signal.AddParameter("GoalIdentifier", UnblockedTileIdentifier.Instance);
            signal.AddParameter("Reachability", pathMover.Reachability);
            signal.Dispatch();
            // Reachable is read right after Dispatch, so the path filled during that call decides
            // whether the character moves at all.
            if(!path.Reachable) {
                return GoapBrain.GoapResult.FAILED;
            }
            // Speed is FinalMoveSpeed as read at each restart, not a value fixed when the action
            // was created.
            pathMover.Start(CachedComponent.SelfTransform, CachedComponent.FinalMoveSpeed, path, null);
            return GoapBrain.GoapResult.RUNNING;
        }
        /**============================================================================================================*/
        public override GoapBrain.GoapResult Update(GoapBrain.GoapAgent agent) {
            pathMover.Update();
            if(pathMover.IsDone) {
                return GoapBrain.GoapResult.SUCCESS;
            }
            // On a failed move the path is searched again from the current position; the action
            // fails if no path is found.
            if(pathMover.HasFailed) {
                return Restart();
            }
            return GoapBrain.GoapResult.RUNNING;
        }
        
    }
}
