/*
 * Callback contract notified as RouteAgents are added or removed.
 */
namespace Game
{
    public interface RouteAgentManagerObserver
    {
        void OnAgentAdded(RouteAgent agent);
        void OnAgentRemoved(RouteAgent agent);
    }
} // namespace Game
