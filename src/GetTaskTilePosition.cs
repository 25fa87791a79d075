using Common;

using GoapBrain;

namespace Game {
    [Common.Group("Game.Worker")]
    class GetTaskTilePosition : ComponentAction<TaskDoer> {
        [EditorHint("Selection")]
        public NamedIntVector2 result { get; set; }

        /// <summary>
        /// Gives the tile of the doer's current task (a worker's or a janitor's), the targetTilePos that
        /// WorkerMoveToTile or JanitorMoveToTile walks to; fails when the doer has no task.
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
