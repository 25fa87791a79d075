/*
 * Callback contract for watching a GoapAgent's planning start, planning end and updates.
 */
namespace GoapBrain
{
    public interface IGoapAgentObserver
    {
        void OnPlanningStarted(GoapAgent agent);
        void OnPlanningEnded(GoapAgent agent);
        void Update(GoapAgent agent);
    }
} // namespace GoapBrain
