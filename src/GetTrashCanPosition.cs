using Common;
using GoapBrain;

namespace Game
{
    /// <summary>
    /// Gives the slot of the janitor's trash can, where it puts litter in.
    /// </summary>
    [Common.Group("Game.Janitor")]
    class GetTrashCanPosition : ComponentAction<Janitor>
    {
        [EditorHint("Selection")]
        public NamedIntVector2 result { get; set; }

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            result.Value = CachedComponent.TrashCan.ObjectData.GetRandomSlot().Position;
            return GoapResult.SUCCESS;
        }
    }
}
