/*
 * Planner action that adds the configured amount to one named need on the agent's CharacterNeeds
 * and finishes in a single step with success.
 */
using GoapBrain;

namespace Game {

    [Common.Group("Game.CharacterNeeds")]
    public class AddNeedAmount : ComponentAction<CharacterNeeds> {

        #region Inputs
        public Common.NamedString needName {
            get; set;
        }

        public Common.NamedFloat amount {
            get; set;
        }
        #endregion

        #region Constructors
        public AddNeedAmount() {

        }
        #endregion

        #region Methods

        public override GoapResult Start(GoapAgent agent) {

            base.Start(agent);

            // The named need must exist, and the assertion reports against the agent's game
            // object. Add receives the amount unchanged, so a negative amount lowers the need.
            Need need = CachedComponent.GetNeed(needName.Value);
            Assertion.AssertNotNull(need, agent.gameObject);

            need.Add(this.amount.Value);

            return GoapResult.SUCCESS;
        }
        #endregion
    }
}
