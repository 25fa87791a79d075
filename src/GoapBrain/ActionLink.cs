/*
 * Wraps a GoapAction as an A* link whose distance is the action's cost and which is reachable only
 * when the action can execute.
 */
using JalnoRix.AStar;

namespace GoapBrain {
    class ActionLink : Link {

        private GoapAction action;

        public ActionLink(GoapAction action) {
            this.action = action;
        }

        public float GetDistance() {
            return action.Cost;
        }

        public bool IsReachable() {
            return action.CanExecute();
        }
    }
}
