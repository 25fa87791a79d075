using Common.Signal;
using GoapBrain;

namespace Game
{
    /// <summary>
    /// Cleans the dirt on the janitor's tile for duration game minutes: the dirt is claimed while
    /// the janitor stands on it (DirtManager lets go of the claim once it leaves) and then cleaned.
    /// Fails where the tile has no dirt or another janitor cleans it.
    /// </summary>
    [Common.Group("Game.Janitor")]
    class CleanDirt : GameWorldTimedWait
    {
        private Janitor janitor;
        private ObjectData dirt;

        public override GoapResult Start(GoapAgent agent)
        {
            if (janitor == null)
            {
                janitor = agent.GetComponent<Janitor>();
            }
            TileItem item = TileUtils.ResolveTile(janitor.WorldPosition).GetItem("Dirt");
            if (item == null)
            {
                return GoapResult.FAILED;
            }
            DirtData dirtData = item.ObjectData.GetComponent<DirtData>();
            if (dirtData.HasCleaner && dirtData.Cleaner != janitor)
            {
                return GoapResult.FAILED;
            }
            dirtData.Cleaner = janitor;
            dirt = item.ObjectData;
            return base.Start(agent);
        }

        public override GoapResult Update(GoapAgent agent)
        {
            GoapResult result = base.Update(agent);
            if (result == GoapResult.SUCCESS)
            {
                Signal signal = GameSignals.CLEAN_DIRT;
                signal.ClearParameters();
                signal.AddParameter("ObjectData", dirt);
                signal.Dispatch();
            }
            return result;
        }
    }
}
