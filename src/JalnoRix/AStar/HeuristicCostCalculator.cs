/*
 * Generic estimator that returns a float cost from a start position to a goal.
 */
namespace JalnoRix.AStar
{
    public interface HeuristicCostCalculator<T>
    {
        float ComputeCost(T start, T goal);
    }
} // namespace JalnoRix.AStar
