using Common;
using GoapBrain;

namespace Game
{
    /// <summary>
    /// Gives the tile of the janitor's task (the litter's tile, or the trash truck's stop), the
    /// targetTilePos that JanitorMoveToTile walks to; fails when the janitor has no task.
    /// </summary>
    [Common.Group("Game.Janitor")]
    class GetJanitorTaskTilePosition : ComponentAction<Janitor>
    {
        [EditorHint("Selection")]
        public NamedIntVector2 result { get; set; }

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            if (!CachedComponent.Doer.HasTask)
            {
                return GoapResult.FAILED;
            }
            result.Value = CachedComponent.CurrentTask.ResolveTaskTile().Position;
            return GoapResult.SUCCESS;
        }
    }
}
