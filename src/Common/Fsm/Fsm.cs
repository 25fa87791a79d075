using System.Collections.Generic;

namespace Common.Fsm
{
    /// <summary>
    /// A finite state machine. Entering a state runs its actions' OnEnter in order; an event sent
    /// meanwhile switches state at once and the rest of the old state's actions are not entered.
    /// An event with no transition from the current state is ignored.
    /// </summary>
    public class Fsm
    {
        private readonly string name;
        private readonly Dictionary<string, FsmState> states = new Dictionary<string, FsmState>();
        private FsmState current;

        /// <summary>
        /// Counts state changes, so a loop over actions can tell that one of them switched state.
        /// </summary>
        private int changeCount;

        public Fsm(string name)
        {
            this.name = name;
        }

        public FsmState AddState(string stateName)
        {
            FsmState state = new FsmState(stateName, this);
            states[stateName] = state;
            return state;
        }

        /// <summary>
        /// Enters the named state, leaving the current one if any.
        /// </summary>
        public void Start(string stateName)
        {
            FsmState state;
            states.TryGetValue(stateName, out state);
            Assertion.AssertNotNull(state, name + " has no state " + stateName);
            ChangeState(state);
        }

        /// <summary>
        /// Runs OnUpdate of the current state's actions in order, stopping if one switches state.
        /// </summary>
        public void Update()
        {
            if (current == null)
            {
                return;
            }
            List<FsmAction> actions = current.Actions;
            int mark = changeCount;
            for (int i = 0; i < actions.Count && mark == changeCount; ++i)
            {
                actions[i].OnUpdate();
            }
        }

        /// <summary>
        /// Follows the current state's transition for the event; ignored when there is none.
        /// </summary>
        public void SendEvent(string eventId)
        {
            if (current == null)
            {
                return;
            }
            FsmState target = current.GetTransition(eventId);
            if (target != null)
            {
                ChangeState(target);
            }
        }

        /// <summary>
        /// The current state; null before Start.
        /// </summary>
        public FsmState GetCurrentState()
        {
            return current;
        }

        private void ChangeState(FsmState next)
        {
            if (current != null)
            {
                List<FsmAction> exiting = current.Actions;
                for (int i = 0; i < exiting.Count; ++i)
                {
                    exiting[i].OnExit();
                }
            }

            current = next;
            ++changeCount;
            int mark = changeCount;
            List<FsmAction> actions = next.Actions;
            for (int i = 0; i < actions.Count && mark == changeCount; ++i)
            {
                actions[i].OnEnter();
            }
        }
    }
}
