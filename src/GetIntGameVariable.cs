/*
 * GOAP action that copies a named int game variable into its result. The wrapper is built on the
 * first Start and reused after that.
 */
using Common;
using GoapBrain;

namespace Game
{
    [Common.Group("Game.GameVariables")]
    public class GetIntGameVariable : GoapAtomAction
    {
        private IntGameVariable gameVariable;

        public NamedString gameVariableName {
            get;
            set;
        }

        [Common.EditorHint("Selection")]
        public NamedInt result {
            get; 
            set;
        }      

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);

            if (this.gameVariable == null) {
                // Unlike the float version, the name is not asserted non-empty before the wrapper
                // is built.
                this.gameVariable = new IntGameVariable(gameVariableName.Value);
            }

            result.Value = this.gameVariable.Value;

            return GoapResult.SUCCESS;
        }
    }
}
