/*
 * Generic test of whether one position, or a step between two positions, is reachable.
 */
namespace JalnoRix.AStar
{
    public interface Reachability<T>
    {
        bool IsReachable(T position);
        bool IsReachable(T from, T to);
    }
} // namespace JalnoRix.AStar
