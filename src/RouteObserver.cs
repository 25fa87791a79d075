/*
 * Callback contract for route edits: waypoint add and remove pass positions, while updates and
 * path changes pass indices.
 */
using Common.Math;

namespace Game
{
    public interface RouteObserver
    {
        void OnWaypointAdded(IntVector2 position);
        void OnWaypointRemoved(IntVector2 position);
        void OnWaypointUpdated(int index);
        void OnPathAdded(int index);
        void OnPathUpdated(int index);
        void OnClose();
    }
} // namespace Game
