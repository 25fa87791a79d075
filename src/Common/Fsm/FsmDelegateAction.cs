/*
 * Wraps up to three delegates as an FsmAction, so a state's behaviour can be given inline. Each
 * hook passes the owning state to its delegate and does nothing when that delegate is null.
 */
namespace Common.Fsm
{
    /// <summary>
    /// An action made of delegates; any of them may be null.
    /// </summary>
    public class FsmDelegateAction : FsmAction
    {
        private readonly System.Action<FsmState> onEnter;
        private readonly System.Action<FsmState> onUpdate;
        private readonly System.Action<FsmState> onExit;

        /// <summary>
        /// Enter-only form: the update and exit delegates stay null, so those hooks do nothing.
        /// </summary>
        public FsmDelegateAction(FsmState owner, System.Action<FsmState> onEnter)
            : this(owner, onEnter, null, null)
        {
        }

        public FsmDelegateAction(FsmState owner, System.Action<FsmState> onEnter, System.Action<FsmState> onUpdate, System.Action<FsmState> onExit)
            : base(owner)
        {
            this.onEnter = onEnter;
            this.onUpdate = onUpdate;
            this.onExit = onExit;
        }

        public override void OnEnter()
        {
            // The state is passed so the delegate can call its SendEvent. During entry that
            // switches state at once, and later actions of this state are not entered.
            onEnter?.Invoke(Owner);
        }

        public override void OnUpdate()
        {
            onUpdate?.Invoke(Owner);
        }

        public override void OnExit()
        {
            onExit?.Invoke(Owner);
        }
    }
}
