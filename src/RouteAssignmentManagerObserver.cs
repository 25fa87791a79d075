/*
 * Callback contract for RouteAssignment changes: added, removed, increased or decreased, plus one
 * argument-free clear notification.
 */
namespace Game
{
    public interface RouteAssignmentManagerObserver
    {
        void OnAssignmentAdded(RouteAssignment assignment);
        void OnAssignmentRemoved(RouteAssignment assignment);
        void OnAssignmentIncreased(RouteAssignment assignment);
        void OnAssignmentDecreased(RouteAssignment assignment);
        void OnClear();
    }
} // namespace Game
