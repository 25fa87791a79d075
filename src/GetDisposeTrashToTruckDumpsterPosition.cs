using Common;
using GoapBrain;

namespace Game
{
    /// <summary>
    /// Gives the slot of the dumpster whose trash the janitor's DISPOSE_TRASH_TO_DUMPSTER task
    /// carries to the truck; fails when the task is gone.
    /// </summary>
    [Common.Group("Game.Janitor")]
    class GetDisposeTrashToTruckDumpsterPosition : ComponentAction<Janitor>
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
            result.Value = CachedComponent.GetDisposeTrashToTruckDumpsterPosition();
            return GoapResult.SUCCESS;
        }
    }
}
