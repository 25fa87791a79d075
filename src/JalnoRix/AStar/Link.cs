/*
 * Contract for a connection that reports whether it is reachable and its float distance.
 */
namespace JalnoRix.AStar
{
    public interface Link
    {
        bool IsReachable();
        float GetDistance();
    }
} // namespace JalnoRix.AStar
