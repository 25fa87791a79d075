using GoapBrain;

namespace Game
{
    /// <summary>
    /// Empties the trash can of the janitor's DISPOSE_TRASH_BIN task into the litter it carries,
    /// which ends the task; fails when the task is gone.
    /// </summary>
    [Common.Group("Game.Janitor")]
    class TakeTrashFromTrashCan : ComponentAction<Janitor>
    {
        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            if (!CachedComponent.Doer.HasTask)
            {
                return GoapResult.FAILED;
            }
            CachedComponent.CarriedLitterCount = CachedComponent.Doer.Task.ObjectData.GetComponent<TrashCan>().TakeContent();
            CachedComponent.Doer.MarkCurrentTaskAsDone();
            return GoapResult.SUCCESS;
        }
    }
}
