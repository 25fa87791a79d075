using GoapBrain;

namespace Game
{
    /// <summary>
    /// Takes a bag of trash out of the dumpster of the janitor's DISPOSE_TRASH_TO_DUMPSTER task;
    /// fails when the task is gone.
    /// </summary>
    [Common.Group("Game.Janitor")]
    class TakeTrashFromDumpster : ComponentAction<Janitor>
    {
        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            if (!CachedComponent.Doer.HasTask)
            {
                return GoapResult.FAILED;
            }
            CachedComponent.TakeTrashFromDumpster();
            return GoapResult.SUCCESS;
        }
    }
}
