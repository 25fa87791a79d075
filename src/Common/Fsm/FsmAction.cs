namespace Common.Fsm
{
    /// <summary>
    /// A piece of behaviour inside a state: entered when the state is entered, updated while it
    /// is current, exited when it is left.
    /// </summary>
    public abstract class FsmAction
    {
        protected FsmAction(FsmState owner)
        {
            Owner = owner;
        }

        /// <summary>
        /// The state holding this action.
        /// </summary>
        public FsmState Owner { get; private set; }

        public virtual void OnEnter()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnExit()
        {
        }
    }
}
