/*
 * Planner check that succeeds when the named need's current value is at or below compareValue, and
 * fails otherwise.
 */
using Common;
using GoapBrain;

namespace Game {

    [Common.Group("Game.CharacterNeeds")]
    class CheckNeedShouldBeLessThanOrEqual : ComponentAction<CharacterNeeds> {

        #region Inputs
        public NamedString needName {
            get; set;
        }

        public NamedFloat compareValue {
            get; set;
        }
        #endregion

        #region Constructors
        public CheckNeedShouldBeLessThanOrEqual() {

        }
        #endregion

        #region Methods

        public override GoapResult Start(GoapAgent agent) {

            base.Start(agent);

            Need need = CachedComponent.GetNeed(needName.Value);

            // The comparison here is exact, so equal values succeed: a need of 40 against 40
            // succeeds, while 40.01 fails. The need must exist, because it is dereferenced without
            // a check.
            if (need.Value > compareValue.Value) {
                return GoapResult.FAILED;
            }

            return GoapResult.SUCCESS;
        }
        #endregion
    }
}
