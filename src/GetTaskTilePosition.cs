using Common;

using GoapBrain;

namespace Game {
    [Common.Group("Game.Worker")]
    class GetTaskTilePosition : ComponentAction<Worker> {
        [EditorHint("Selection")]
        public NamedIntVector2 result { get; set; }

        /// <summary>
        /// Gives the tile of the worker's current task, the targetTilePos that WorkerMoveToTile walks
        /// to; fails when the worker has no task.
        /// </summary>
        public override GoapResult Start(GoapAgent agent) {
            base.Start(agent);

            if (!CachedComponent.HasTask) {
                return GoapResult.FAILED;
            }

            result.Value = CachedComponent.Task.ResolveTaskTile().Position;
            return GoapResult.SUCCESS;
        }
    }
}
