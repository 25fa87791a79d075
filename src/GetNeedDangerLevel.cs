/*
 * Planner action that copies the named need's DangerLevel into the result variable and succeeds in
 * one step.
 */
using GoapBrain;

namespace Game {

    [Common.Group("Game.CharacterNeeds")]
    class GetNeedDangerLevel : ComponentAction<CharacterNeeds> {

        #region Inputs
        public Common.NamedString needName {
            get; set;
        }

        [Common.EditorHint("Selection")]
        public Common.NamedFloat result {
            get; set;
        }
        #endregion

        #region Constructors
        public GetNeedDangerLevel() {

        }
        #endregion

        #region Methods

        public override GoapResult Start(GoapAgent agent) {

            base.Start(agent);

            // The need must exist, since it is dereferenced directly. The value written is a copy
            // of DangerLevel at this moment, not a live link.
            result.Value = CachedComponent.GetNeed(needName.Value).DangerLevel;

            return GoapResult.SUCCESS;
        }
        #endregion
    }
}
