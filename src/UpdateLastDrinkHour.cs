/*
 * Planner action that records the schedule's current hour as the character's last drink hour on
 * CharacterNeeds and succeeds immediately.
 */
using GoapBrain;

namespace Game {

    [Common.Group("Game.CharacterNeeds")]
    public class UpdateLastDrinkHour : ComponentAction<CharacterNeeds> {

        #region Fields
        private Schedule schedule;
        #endregion

        #region Constructors
        public UpdateLastDrinkHour() {

        }
        #endregion

        #region Methods
        public override GoapResult Start(GoapAgent agent) {

            base.Start(agent);

            // The Schedule component is fetched from the agent once and reused on later runs.
            if (schedule == null) {
                schedule = agent.GetComponent<Schedule>();
            }

            this.CachedComponent.LastDrinkHour = schedule.CurrentHour;

            return GoapResult.SUCCESS;
        }
        #endregion
    }
}
