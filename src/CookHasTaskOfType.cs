using Common;
using GoapBrain;

namespace Game {
    /// <summary>
    /// Whether the task the cook holds is of the type with the description taskType (a TaskType
    /// description such as "Cook"); a cook without a task first takes the first kitchen task it can
    /// work.
    /// </summary>
    [Common.Group("Game.Cook")]
    class CookHasTaskOfType : ComponentConditionResolver<Cook> {
        public NamedString taskType { get; set; }

        protected override bool Resolve(GoapAgent agent) {
            base.Resolve(agent);
            TaskDoer doer = CachedComponent.TaskDoer;
            if (!doer.HasTask) {
                doer.ReserveAvailableTask();
            }
            return doer.HasTask && doer.Task.TaskType.Description == taskType.Value;
        }
    }
}
