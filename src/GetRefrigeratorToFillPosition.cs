using Common;
using Common.Math;
using Common.Utils;
using GoapBrain;

namespace Game {
    /// <summary>
    /// Gives a free tile beside the refrigerator nearest to the worker that is not full, where a
    /// carried food crate is put into it; without one the worker gives up its task.
    /// </summary>
    [Common.Group("Game.Worker")]
    class GetRefrigeratorToFillPosition : ComponentAction<Worker> {
        private static readonly IntVector2[] SIDES = { new IntVector2(0, -1), new IntVector2(-1, 0), new IntVector2(1, 0), new IntVector2(0, 1) };

        private readonly SimpleList<ObjectData> refrigerators = new SimpleList<ObjectData>();

        [EditorHint("Selection")]
        public NamedIntVector2 result { get; set; }

        /**============================================================================================================*/
        public override GoapResult Start(GoapAgent agent) {
            base.Start(agent);
            var grid = TileUtils.ResolveTileGrid();
            var workerTile = grid.ResolveTileAtWorld(CachedComponent.WorldPosition);
            refrigerators.Clear();
            ObjectsManager.ResolveNearestObject("Refrigerator", workerTile.Position, refrigerators, IsNotFull);
            // The tree gives the nearest refrigerator that is not full.
            for (var i = refrigerators.Count - 1; i >= 0; i--) {
                var position = refrigerators[i].MinPos;
                foreach (var side in SIDES) {
                    var tile = grid.GetTile(position.x + side.x, position.y + side.y);
                    if (tile != null && !tile.HasPhysicalBlocker) {
                        result.Value = tile.Position;
                        return GoapResult.SUCCESS;
                    }
                }
            }
            CachedComponent.AddCurrentTaskToFailed();
            return GoapResult.FAILED;
        }

        /// <summary>
        /// Whether the object is a refrigerator with room for a food crate.
        /// </summary>
        internal static bool IsNotFull(ObjectData objectData) {
            var refrigerator = objectData.GetComponent<Refrigerator>();
            return refrigerator != null && !refrigerator.IsFull;
        }
    }
}
