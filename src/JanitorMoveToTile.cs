using Common;
using GoapBrain;

namespace Game
{
    /// <summary>
    /// Walks the janitor to targetTilePos; a walk that cannot be made gives up the janitor's task
    /// as failed, as a worker's does.
    /// </summary>
    [Common.Group("Game.Janitor")]
    class JanitorMoveToTile : PathMoverAction
    {
        public NamedIntVector2 targetTilePos { get; set; }

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            if (!Initialized)
            {
                Init(CachedComponent.Reachability);
            }

            TileGrid grid = TileUtils.ResolveTileGrid();
            Tile start = grid.ResolveTileAtWorld(CachedComponent.WorldPosition);
            Tile goal = grid.GetTile(targetTilePos.Value);
            if (start == null || goal == null)
            {
                return GoapResult.FAILED;
            }
            SetPath(start, goal);
            Begin();
            return GoapResult.RUNNING;
        }

        public override GoapResult Update(GoapAgent agent)
        {
            GoapResult result = base.Update(agent);
            if (result == GoapResult.FAILED)
            {
                agent.GetComponent<TaskDoer>().AddCurrentTaskToFailed();
            }
            return result;
        }
    }
}
