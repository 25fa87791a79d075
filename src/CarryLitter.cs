using GoapBrain;

namespace Game
{
    /// <summary>
    /// Picks up the litter of the janitor's CLEAN_LITTER task, which ends the task; fails when the
    /// litter is already gone.
    /// </summary>
    [Common.Group("Game.Janitor")]
    class CarryLitter : ComponentAction<Janitor>
    {
        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            if (!CachedComponent.Doer.HasTask)
            {
                return GoapResult.FAILED;
            }
            CachedComponent.CarryLitter();
            CachedComponent.Doer.MarkCurrentTaskAsDone();
            return GoapResult.SUCCESS;
        }
    }
}
