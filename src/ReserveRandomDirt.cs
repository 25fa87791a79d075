using Common;
using GoapBrain;

namespace Game
{
    /// <summary>
    /// Picks the day's random dirty tile for the janitor to clean and gives its position; picked
    /// or not, the janitor has had its random tile for the day.
    /// </summary>
    [Common.Group("Game.Janitor")]
    class ReserveRandomDirt : ComponentAction<Janitor>
    {
        [EditorHint("Selection")]
        public NamedIntVector2 result { get; set; }

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            CachedComponent.CleanedRandomTile = true;
            if (!CachedComponent.ReserveRandomDirt())
            {
                return GoapResult.FAILED;
            }
            result.Value = CachedComponent.TargetDirtPosition;
            return GoapResult.SUCCESS;
        }
    }
}
