using Common;
using GoapBrain;

namespace Game {
    /// <summary>
    /// Takes what the cook's task is worked with from the object the cook stands at: food from a
    /// refrigerator to cook (as much as the counter holds), clean plates from a sink to refill the
    /// counter, the plates on a plate counter to collect, or the dirty plates of a sink to wash
    /// (the washing starts). The amount taken is the result.
    /// </summary>
    [Common.Group("Game.Cook")]
    class TakeTaskStock : ComponentAction<Cook> {
        private static readonly IntGameVariable PLATES_PER_STACK = new IntGameVariable("KitchenSinkPlatesPerStack");

        [EditorHint("Selection")]
        public NamedInt result { get; set; }

        public override GoapResult Start(GoapAgent agent) {
            base.Start(agent);
            TaskDoer doer = CachedComponent.TaskDoer;
            if (!doer.HasTask) {
                return GoapResult.FAILED;
            }

            Task task = doer.Task;
            if (task.TaskType == TaskType.COOK) {
                ObjectData source = CachedComponent.ResolveKitchenObject("Refrigerator", task.TaskType);
                if (source == null) {
                    doer.ReleaseTask();
                    return GoapResult.FAILED;
                }
                Refrigerator refrigerator = source.GetComponent<Refrigerator>();
                FoodCounter foodCounter = task.ObjectData.GetComponent<FoodCounter>();
                result.Value = System.Math.Min(refrigerator.ContentAmount, Refrigerator.MAX_CONTENT - foodCounter.FoodCount);
                refrigerator.RemoveContent(result.Value);
            }
            else if (task.TaskType == TaskType.REFILL_PLATES) {
                ObjectData source = CachedComponent.ResolveKitchenObject("KitchenSink", task.TaskType);
                if (source == null) {
                    doer.ReleaseTask();
                    return GoapResult.FAILED;
                }
                KitchenSink sink = source.GetComponent<KitchenSink>();
                FoodCounter foodCounter = task.ObjectData.GetComponent<FoodCounter>();
                result.Value = System.Math.Min(sink.CleanPlatesCount, PLATES_PER_STACK.Value - foodCounter.PlateCount);
                sink.RemoveCleanPlates(result.Value);
            }
            else if (task.TaskType == TaskType.COLLECT_DISHES_FROM_PLATE_COUNTER) {
                PlateCounter plateCounter = task.ObjectData.GetComponent<PlateCounter>();
                result.Value = plateCounter.PlateCount;
                plateCounter.TakePlates();
            }
            else if (task.TaskType == TaskType.WASH_DISHES) {
                KitchenSink sink = task.ObjectData.GetComponent<KitchenSink>();
                result.Value = sink.DirtyPlatesCount;
                sink.RemoveDirtyPlates(result.Value);
                sink.StartWash();
            }
            return GoapResult.SUCCESS;
        }
    }
}
