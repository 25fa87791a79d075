/*
 * Planner condition that holds while the teacher has at least one recorded delinquency not yet
 * sent to the principal.
 */
using Common;
using GoapBrain;

namespace Game {
    [Group("Game.Teacher")]
    public class HasDelinquencyInClass :
            ComponentConditionResolver<Teacher> {
        protected override bool Resolve(GoapAgent agent) {
            base.Resolve(agent);
            return CachedComponent.HasDelinquencyInClass;
        }
    }
}
