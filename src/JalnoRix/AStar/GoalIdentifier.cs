/*
 * Generic predicate that decides whether a position of type T is a goal.
 */
namespace JalnoRix.AStar
{
    public interface GoalIdentifier<T>
    {
        bool IsGoal(T position);
    }
} // namespace JalnoRix.AStar
