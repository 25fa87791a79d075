/*
 * Writes the position the cook reports for its food crate into result and always succeeds, with no
 * check on that position.
 */
using Common;

using GoapBrain;

namespace Game {

    [Common.Group("Game.Cook")]
    class GetFoodCratePosition : ComponentAction<Cook> {
        [EditorHint("Selection")]
        public NamedIntVector2 result { get; set; }

        public override GoapResult Start(GoapAgent agent) {
            base.Start(agent);

            result.Value = CachedComponent.GetFoodCratePosition();
            return GoapResult.SUCCESS;
        }
    }
}
