using Common.Utils;
using GoapBrain;

namespace Game {
    /// <summary>
    /// Whether a refrigerator that is not full stands for the worker's carried food crate; where
    /// none does, the crate is set down in the kitchen for the cooks.
    /// </summary>
    [Common.Group("Game.Worker")]
    class HasRefrigeratorToFill : ComponentConditionResolver<Worker> {
        private readonly SimpleList<ObjectData> refrigerators = new SimpleList<ObjectData>();

        /**-------------------------------------------------------------------------------------------------------------*/
        protected override bool Resolve(GoapAgent agent) {
            base.Resolve(agent);
            var workerTile = TileUtils.ResolveTile(CachedComponent.WorldPosition);
            if (workerTile == null) {
                return false;
            }
            refrigerators.Clear();
            ObjectsManager.ResolveNearestObject("Refrigerator", workerTile.Position, refrigerators,
                GetRefrigeratorToFillPosition.IsNotFull);
            return refrigerators.Count > 0;
        }
    }
}
