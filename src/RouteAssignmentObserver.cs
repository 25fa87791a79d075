/*
 * Callback contract notified when a RouteAgent is assigned or unassigned.
 */
namespace Game
{
    public interface RouteAssignmentObserver
    {
        void OnAssign(RouteAgent assignee);
        void OnUnassign(RouteAgent assignee);
    }
} // namespace Game
