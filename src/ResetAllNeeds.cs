/*
 * Planner action that asks the agent's CharacterNeeds to reset all of its needs through ResetAll,
 * and then succeeds.
 */
using GoapBrain;

namespace Game {

    [Common.Group("Game.CharacterNeeds")]
    public class ResetAllNeeds : ComponentAction<CharacterNeeds> {

        #region Constructors
        public ResetAllNeeds() {

        }
        #endregion

        #region Methods
        public override GoapResult Start(GoapAgent agent) {

            base.Start(agent);

            CachedComponent.ResetAll();
            return GoapResult.SUCCESS;
        }
        #endregion
    }
}
