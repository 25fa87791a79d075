/*
 * Planner action that sets a named need's rate of change to that need's own DecreaseRate and
 * succeeds immediately.
 */
using UnityEngine;

using GoapBrain;
using Common;
using Game.Timeline;

namespace Game {
    [Common.Group("Game.CharacterNeeds")]
    class ResetNeedToDecreasingRate : ComponentAction<CharacterNeeds> {

        #region Inputs
        public Common.NamedString needName {
            get; set;
        }
        #endregion

        #region Constructors
        public ResetNeedToDecreasingRate() {

        }
        #endregion

        #region Methods

        public override GoapResult Start(GoapAgent agent) {

            base.Start(agent);

            // The need is looked up on every run and not cached, so it must exist each time.
            Need need = CachedComponent.GetNeed(needName.Value);
            need.RateOfChange = need.DecreaseRate;

            return GoapResult.SUCCESS;
        }
        #endregion
    }
}
