using Common;
using GoapBrain;

namespace Game
{
    /// <summary>
    /// Whether the janitor's task is of the type with the description taskType (a TaskType
    /// description such as "CleanLitter"). Side effect: a janitor without a task first takes the
    /// first available one; one on a route takes no CLEAN_LITTER task, as it carries the litter
    /// it finds on the route.
    /// </summary>
    [Common.Group("Game.Janitor")]
    class JanitorHasTaskOfType : ComponentConditionResolver<Janitor>
    {
        private RouteAgent routeAgent;

        public NamedString taskType { get; set; }

        protected override bool Resolve(GoapAgent agent)
        {
            base.Resolve(agent);
            TaskDoer doer = CachedComponent.Doer;
            if (routeAgent == null)
            {
                routeAgent = CachedComponent.GetComponent<RouteAgent>();
                doer.SetTaskReservationCondition(task => task.TaskType != TaskType.CLEAN_LITTER || routeAgent.Route == null);
            }
            if (!doer.HasTask)
            {
                doer.ReserveAvailableTask();
            }
            return doer.HasTask && doer.Task.TaskType.Description == taskType.Value;
        }
    }
}
