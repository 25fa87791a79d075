/*
 * Planner action that puts a named need's rate of change back to its default through
 * ResetRateOfChange, and always reports success.
 */
using GoapBrain;

namespace Game {

    [Common.Group("Game.CharacterNeeds")]
    class ResetRateOfChange : ComponentAction<CharacterNeeds> {

        #region Fields
        private Need need;
        #endregion

        #region Inputs

        public Common.NamedString needName {
            get; set;
        }
        #endregion

        #region Constructors
        public ResetRateOfChange() {

        }
        #endregion

        #region Methods

        public override GoapResult Start(GoapAgent agent) {
            
            base.Start(agent);

            // The need is cached after the first successful lookup. A missing need gives success
            // with no change and is looked up again on the next run.
            if (need == null) {

                need = CachedComponent.GetNeed(needName.Value);
                
                if (need == null) {
                    return GoapResult.SUCCESS;
                }
            }

            need.ResetRateOfChange();

            return GoapResult.SUCCESS;
        }
        #endregion
    }
}
