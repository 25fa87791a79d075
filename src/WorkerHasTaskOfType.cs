using Common;
using GoapBrain;

namespace Game {
    /// <summary>
    /// Whether the task the worker holds is of the type with the description taskType (a TaskType
    /// description such as "CarryFoodDelivery").
    /// </summary>
    [Common.Group("Game.Worker")]
    class WorkerHasTaskOfType : ComponentConditionResolver<Worker> {
        public NamedString taskType { get; set; }

        /**-------------------------------------------------------------------------------------------------------------*/
        protected override bool Resolve(GoapAgent agent) {
            base.Resolve(agent);
            return CachedComponent.HasTask && CachedComponent.Task.TaskType.Description == taskType.Value;
        }
    }
}
