/*
 * Planner action that forwards the teacher's recorded delinquencies to the principal, which
 * empties that record, and always succeeds.
 */
using Common;
using GoapBrain;

namespace Game {
    [Group("Game.Teacher")]
    public class SendDelinquentsToPrincipal :
            ComponentAction<Teacher> {
        public override GoapResult Start(GoapAgent agent) {
            base.Start(agent);
            CachedComponent.SendDelinquentsToPrincipal();
            return GoapResult.SUCCESS;
        }
    }
}
