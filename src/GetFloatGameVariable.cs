/*
 * GOAP action that copies a named float game variable into its result. The variable wrapper is
 * created on the first Start and reused afterwards.
 */
using Common;
using GoapBrain;

namespace Game
{
    [Common.Group("Game.GameVariables")]
    public class GetFloatGameVariable : GoapAtomAction
    {
        private FloatGameVariable floatVariable;

        public NamedString gameVariable {
            get; 
            set;
        }

        [Common.EditorHint("Selection")]
        public NamedFloat result {
            get; 
            set;
        }

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);

            // Created only once, so changing gameVariable after the first run has no effect on
            // which variable is read.
            if (floatVariable == null) {
                Assertion.AssertNotEmpty(gameVariable.Value);
                floatVariable = new FloatGameVariable(gameVariable.Value);
            }

            result.Value = floatVariable.Value;

            return GoapResult.SUCCESS;
        }
    }
}
