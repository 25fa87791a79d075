using GoapBrain;

namespace Game
{
    /// <summary>
    /// Empties the carried litter, one piece at a time, into the dumpster of the garbage zone the
    /// janitor stands in; fails where that zone has no dumpster.
    /// </summary>
    [Common.Group("Game.Janitor")]
    class PutLitterInDumpster : ComponentAction<Janitor>
    {
        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            Tile tile = TileUtils.ResolveTile(CachedComponent.WorldPosition);
            TrashDumpster trashBin = CachedComponent.GetTrashBin(tile.Position);
            if (trashBin == null)
            {
                return GoapResult.FAILED;
            }
            for (int i = 0; i < CachedComponent.CarriedLitterCount; i++)
            {
                CachedComponent.AddLitterToDumpster(trashBin);
            }
            CachedComponent.ClearCarriedLitter();
            return GoapResult.SUCCESS;
        }
    }
}
