/*
 * Test GOAP action that walks the agent to the target tile held by its PathfinderTester. It fails
 * at once if the agent is already there or stands on no tile. Otherwise it sets a path from the
 * current tile and reports RUNNING while the base class moves the agent.
 */
using Common;
using Common.Query;
using GoapBrain;
using JalnoRix.AStar;

namespace Game
{
    [Group("Game.Test")]
    class GoToTargetTile : PathMoverAction
    {
        private TileGrid grid;

        private PathfinderTester pathfinder;

        public GoToTargetTile()
        {

        }

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);

            if (!base.Initialized) {
                // Base initialization happens once per action instance, using the character's
                // reachability.
                base.Init(CachedComponent.Reachability);
            }

            if (pathfinder == null) {
                // The tester component is looked up on the first Start and cached for later runs.
                pathfinder = agent.GetComponent<PathfinderTester>();
            }

            if (pathfinder.IsInTargetTile()) {
                return GoapResult.FAILED;
            }

            grid = TileUtils.ResolveTileGrid();
            var creatureTile = grid.ResolveTileAtWorld(CachedComponent.WorldPosition);

            if (creatureTile == null) {
                return GoapResult.FAILED;
            }

            // Debug output is switched on every time a path is started.
            DebugEnabled = true;

            base.SetPath(creatureTile, pathfinder.TargetTile);
            base.Begin();

            return GoapResult.RUNNING;
        }
    }
}
