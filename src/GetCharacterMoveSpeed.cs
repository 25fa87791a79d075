/*
 * Copies the character's FinalMoveSpeed into the result variable and succeeds at once, so later
 * plan steps can read it.
 */
using Common;

using GoapBrain;

namespace Game {

    [Common.Group("Game.Character")]
    class GetCharacterMoveSpeed : ComponentAction<Character> {
        [EditorHint("Selection")]
        public NamedFloat result { get; set; }

        public override GoapResult Start(GoapAgent agent) {
            base.Start(agent);

            result.Value = CachedComponent.FinalMoveSpeed;
            return GoapResult.SUCCESS;
        }
    }
}
