/*
 * Planner action that keeps running each tick until a named need rises to at least a target value,
 * then succeeds.
 */
using GoapBrain;

namespace Game {

    [Common.Group("Game.CharacterNeeds")]
    class WaitUntilNeedReaches : ComponentAction<CharacterNeeds> {

        #region Fields
        private Need need;
        #endregion

        #region Inputs

        public Common.NamedString needName {
            get; set;
        }

        public Common.NamedFloat targetValue {
            get; set;
        }
        #endregion

        #region Constructors
        public WaitUntilNeedReaches() {

        }
        #endregion

        #region Methods

        public override GoapResult Start(GoapAgent agent) {

            base.Start(agent);

            Assertion.AssertNotEmpty(needName.Value);
            // Targets must be zero or above.
            Assertion.Assert(targetValue.Value >= 0);

            if (need == null) {
                need = CachedComponent.GetNeed(this.needName.Value);
                Assertion.AssertNotNull(need);
                // A positive rate is required so the need is climbing. This check only runs on the
                // first start, because the need is cached afterwards.
                Assertion.Assert(need.RateOfChange > 0f);
            }

            return GoapResult.RUNNING;
        }

        public override GoapResult Update(GoapAgent agent) {

            // Example: with a target of 80, a value of 79.5 keeps running, while 80 (or a value
            // within tolerance of it) succeeds. There is no timeout here.
            if (Comparison.TolerantGreaterThanOrEquals(need.Value, targetValue.Value)) {
                return GoapResult.SUCCESS;
            }

            return GoapResult.RUNNING;
        }
        #endregion
    }
}
