/*
 * Planner action that sets a named need's rate of change to a configured value. If the action
 * later fails, it puts the need back to its default rate.
 */
using GoapBrain;

namespace Game {

    [Common.Group("Game.CharacterNeeds")]
    class SetNeedRateOfChange : ComponentAction<CharacterNeeds> {

        #region Fields
        private Need need;
        #endregion

        #region Inputs
        public Common.NamedString needName {
            get; set;
        }

        public Common.NamedFloat rateOfChange {
            get; set;
        }
        #endregion

        #region Constructors
        public SetNeedRateOfChange() {

        }
        #endregion

        #region Methods

        public override GoapResult Start(GoapAgent agent) {

            base.Start(agent);

            // Cached after the first lookup. A missing need returns success without doing anything
            // and is looked up again next time.
            if (need == null) {

                need = CachedComponent.GetNeed(needName.Value);

                if (need == null) {
                    return GoapResult.SUCCESS;
                }
            }

            Assertion.AssertNotNull(rateOfChange);

            need.RateOfChange = this.rateOfChange.Value;

            return GoapResult.SUCCESS;
        }

        public override void OnFail(GoapAgent agent) {

            base.OnFail(agent);

            // Only a need found by an earlier Start is restored; if none was found, there is
            // nothing to undo.
            if (need != null) {
                need.ResetRateOfChange();
            }
        }
        #endregion
    }
}
