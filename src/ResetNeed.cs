/*
 * Planner action that resets one named need. Depending on requireExistence, a missing need either
 * fails an assertion or is treated as nothing to do.
 */
using GoapBrain;

namespace Game {

    [Common.Group("Game.CharacterNeeds")]
    class ResetNeed : ComponentAction<CharacterNeeds> {

        #region Fields
        /// <summary>
        /// Cached after the first successful lookup; later runs skip the lookup and never read
        /// needName again.
        /// </summary>
        private Need need;
        #endregion

        #region Inputs

        public Common.NamedString needName {
            get; set;
        }

        public Common.NamedBool requireExistence {
            get; set;
        }
        #endregion

        #region Constructors
        public ResetNeed() {

        }
        #endregion

        #region Methods

        public override GoapResult Start(GoapAgent agent) {
            
            base.Start(agent);

            Assertion.AssertNotEmpty(this.needName.Value);

            if (need == null) {

                need = CachedComponent.GetNeed(needName.Value);

                // With requireExistence off, a missing need ends in success and is looked up again
                // on the next run, since the cache stays null.
                if (this.requireExistence.Value) {
                    Assertion.AssertNotNull(need);
                } else {

                    if (need == null) {
                        return GoapResult.SUCCESS;
                    }
                }
            }

            need.Reset();

            return GoapResult.SUCCESS;
        }
        #endregion
    }
}
