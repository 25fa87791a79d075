using Common.Utils;

namespace Game
{
    /// <summary>
    /// Side effect: a true result has also made the nearest reachable trash can with room for more
    /// litter the janitor's trash can.
    /// </summary>
    [Common.Group("Game.Janitor")]
    class HasTrashCanWithRoom : GoapBrain.ComponentConditionResolver<Janitor>
    {
        private readonly SimpleList<ObjectData> result = new SimpleList<ObjectData>();

        protected override bool Resolve(GoapBrain.GoapAgent agent)
        {
            base.Resolve(agent);
            Tile tile = TileUtils.ResolveTile(CachedComponent.WorldPosition);
            if (tile == null)
            {
                return false;
            }
            // A dismantle marker shares the can's item id but has no TrashCan.
            ObjectsManager.ResolveNearestObject("TrashCanSmall", tile.Position, result, objectData =>
            {
                TrashCan trashCan = objectData.GetComponent<TrashCan>();
                return trashCan != null && trashCan.Room > 0 && CachedComponent.Character.CanReach(objectData.GetRandomSlot().Position);
            });
            CachedComponent.TrashCan = result.Count > 0 ? result[0].GetComponent<TrashCan>() : null;
            return CachedComponent.TrashCan != null;
        }
    }
}
