/*
 * All of the work happens in Start, so the action finishes in the frame it begins. The
 * refrigerator is topped up to MAX_CONTENT, and the carry task is closed only when the filling
 * goes through.
 */
using Common.Utils;
using GoapBrain;

namespace Game {
    /// <summary>
    /// Fills the nearest refrigerator that is not full with the carried food crate and finishes the
    /// worker's carry task; fails when the worker stands beside none.
    /// </summary>
    [Common.Group("Game.Worker")]
    class PutFoodCrateInRefrigerator : ComponentAction<Worker> {
        /// <summary>
        /// The list is reused across runs and cleared before each lookup.
        /// </summary>
        private readonly SimpleList<ObjectData> refrigerators = new SimpleList<ObjectData>();

        /**============================================================================================================*/
        public override GoapResult Start(GoapAgent agent) {
            base.Start(agent);
            var workerTile = TileUtils.ResolveTile(CachedComponent.WorldPosition);
            refrigerators.Clear();
            ObjectsManager.ResolveNearestObject("Refrigerator", workerTile.Position, refrigerators,
                GetRefrigeratorToFillPosition.IsNotFull);
            // Only the last entry the lookup leaves in the list is checked for adjacency and
            // filled.
            if (refrigerators.Count == 0 || !IsBeside(refrigerators[refrigerators.Count - 1], workerTile)) {
                return GoapResult.FAILED;
            }
            var refrigerator = refrigerators[refrigerators.Count - 1].GetComponent<Refrigerator>();
            // Only the missing amount is added. For example, with a MAX_CONTENT of 10 and 3
            // already inside, 7 is added.
            refrigerator.AddContent(Refrigerator.MAX_CONTENT - refrigerator.ContentAmount);
            CachedComponent.MarkCurrentTaskAsDone();
            return GoapResult.SUCCESS;
        }

        private static bool IsBeside(ObjectData objectData, Tile tile) {
            // This is the Manhattan distance from the object's MinPos corner. A distance of 0 or 1
            // means the same tile or an edge neighbour; a diagonal (1,1) gives 2, so it does not
            // count.
            return System.Math.Abs(objectData.MinPos.x - tile.Position.x) + System.Math.Abs(objectData.MinPos.y - tile.Position.y) <= 1;
        }
    }
}
