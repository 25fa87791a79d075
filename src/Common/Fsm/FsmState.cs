using System.Collections.Generic;

namespace Common.Fsm
{
    /// <summary>
    /// A named state of an Fsm with its actions, run in the order added, and its transitions by
    /// event.
    /// </summary>
    public class FsmState
    {
        private readonly string name;
        private readonly Fsm machine;
        private readonly List<FsmAction> actions = new List<FsmAction>();
        private readonly Dictionary<string, FsmState> transitions = new Dictionary<string, FsmState>();

        internal FsmState(string name, Fsm machine)
        {
            this.name = name;
            this.machine = machine;
        }

        public string GetName()
        {
            return name;
        }

        public void AddAction(FsmAction action)
        {
            actions.Add(action);
        }

        /// <summary>
        /// While this state is current, the event leads to the target (which may be this state,
        /// re-entering it).
        /// </summary>
        public void AddTransition(string eventId, FsmState target)
        {
            transitions[eventId] = target;
        }

        /// <summary>
        /// Sends the event to the machine owning this state.
        /// </summary>
        public void SendEvent(string eventId)
        {
            machine.SendEvent(eventId);
        }

        internal FsmState GetTransition(string eventId)
        {
            FsmState target;
            transitions.TryGetValue(eventId, out target);
            return target;
        }

        internal List<FsmAction> Actions
        {
            get { return actions; }
        }
    }
}
