/*
 * Tells the planner the character may drink when the needs component's last drink hour differs
 * from the current hour of the agent's Schedule, which is fetched on the first resolve and then
 * cached.
 */
namespace Game {
    using Common.Attributes;
    using GoapBrain;
    using Common;

    [Group ("Game.CharacterNeeds")]
    public class CanDrinkWater : ComponentConditionResolver<CharacterNeeds> {
        private Schedule schedule;

        protected override bool Resolve (GoapAgent agent) {
            base.Resolve (agent);

            if (schedule == null) {
                schedule = agent.GetComponent<Schedule> ();
            }

            return CachedComponent.LastDrinkHour != schedule.CurrentHour;
        }
    }
}
