using Common;
using GoapBrain;

namespace Game {
    /// <summary>
    /// Gives the tile the cook works an object of the name from: the object of the cook's task, or
    /// the nearest one in the kitchen that serves the task; without one the cook gives the task up.
    /// </summary>
    [Common.Group("Game.Cook")]
    class GetKitchenObjectPosition : ComponentAction<Cook> {
        public NamedString objectName { get; set; }

        [EditorHint("Selection")]
        public NamedIntVector2 result { get; set; }

        public override GoapResult Start(GoapAgent agent) {
            base.Start(agent);
            TaskDoer doer = CachedComponent.TaskDoer;
            if (!doer.HasTask) {
                return GoapResult.FAILED;
            }

            Task task = doer.Task;
            ObjectData objectData = objectName.Value == task.ObjectData.TileDataId
                ? task.ObjectData
                : CachedComponent.ResolveKitchenObject(objectName.Value, task.TaskType);
            Tile tile = objectData == null ? null : CachedComponent.ResolveWorkTile(objectData);
            if (tile == null) {
                doer.ReleaseTask();
                return GoapResult.FAILED;
            }

            result.Value = tile.Position;
            return GoapResult.SUCCESS;
        }
    }
}
