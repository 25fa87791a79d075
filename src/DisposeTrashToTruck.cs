using GoapBrain;

namespace Game
{
    /// <summary>
    /// Hands the carried trash bag to the trash truck at its stop, which ends the janitor's
    /// DISPOSE_TRASH_TO_DUMPSTER task.
    /// </summary>
    [Common.Group("Game.Janitor")]
    class DisposeTrashToTruck : ComponentAction<Janitor>
    {
        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            CachedComponent.Doer.UnmarkAsCarrying();
            CachedComponent.Doer.MarkCurrentTaskAsDone();
            return GoapResult.SUCCESS;
        }
    }
}
