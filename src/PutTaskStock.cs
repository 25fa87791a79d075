using Common;
using GoapBrain;

namespace Game {
    /// <summary>
    /// Puts what the cook took for the task (amount) where the task wants it and finishes the task:
    /// the food on the counter (whose own task closes once it holds enough, so an unfinished one is
    /// handed back), the clean plates on the counter, the collected plates into a sink, the washed
    /// plates back as clean ones; a food crate fills the task's refrigerator.
    /// </summary>
    [Common.Group("Game.Cook")]
    class PutTaskStock : ComponentAction<Cook> {
        public NamedInt amount { get; set; }

        public override GoapResult Start(GoapAgent agent) {
            base.Start(agent);
            TaskDoer doer = CachedComponent.TaskDoer;
            if (!doer.HasTask) {
                return GoapResult.FAILED;
            }

            Task task = doer.Task;
            if (task.TaskType == TaskType.COOK) {
                task.ObjectData.GetComponent<FoodCounter>().AddFood(amount.Value);
                if (doer.HasTask) {
                    doer.ReleaseTask();
                }
            }
            else if (task.TaskType == TaskType.REFILL_PLATES) {
                doer.MarkCurrentTaskAsDone();
                task.ObjectData.GetComponent<FoodCounter>().AddPlates(amount.Value);
            }
            else if (task.TaskType == TaskType.COLLECT_DISHES_FROM_PLATE_COUNTER) {
                ObjectData sink = CachedComponent.ResolveKitchenObject("KitchenSink", task.TaskType);
                if (sink == null) {
                    return GoapResult.FAILED;
                }
                sink.GetComponent<KitchenSink>().AddDirtyPlates(amount.Value);
                doer.MarkCurrentTaskAsDone();
            }
            else if (task.TaskType == TaskType.WASH_DISHES) {
                KitchenSink sink = task.ObjectData.GetComponent<KitchenSink>();
                sink.StopWash();
                sink.AddCleanPlates(amount.Value);
                doer.MarkCurrentTaskAsDone();
            }
            else if (task.TaskType == TaskType.FILL_REFRIGERATOR) {
                Refrigerator refrigerator = task.ObjectData.GetComponent<Refrigerator>();
                refrigerator.AddContent(Refrigerator.MAX_CONTENT - refrigerator.ContentAmount);
                doer.MarkCurrentTaskAsDone();
            }
            return GoapResult.SUCCESS;
        }
    }
}
