/*
 * Atomic action built from delegates: Start runs the start delegate and Update runs the execute
 * delegate. Each method returns SUCCESS when its delegate is null, so a missing delegate counts as
 * an immediate success.
 */
namespace GoapBrain {

    class GoapDelegateAction : GoapAtomAction {
                
        public delegate GoapResult ResultActionDelegate(GoapAgent agent);

        private readonly ResultActionDelegate startAction;
        private readonly ResultActionDelegate executeAction;

        /// <summary>
        /// With this constructor executeAction stays null, so any call to Update returns SUCCESS
        /// without running anything.
        /// </summary>
        public GoapDelegateAction(ResultActionDelegate startAction) {
            this.startAction = startAction;
        }

        public GoapDelegateAction(ResultActionDelegate startAction, ResultActionDelegate executeAction) {
            this.startAction = startAction;
            this.executeAction = executeAction;
        }

        public override GoapResult Start(GoapAgent agent) {
            if (startAction != null) {
                return startAction(agent);
            }
            return GoapResult.SUCCESS;
        }

        public override GoapResult Update(GoapAgent agent) {
            if (executeAction == null) {
                return GoapResult.SUCCESS;
            }
            return executeAction(agent);
        }
    }
}
