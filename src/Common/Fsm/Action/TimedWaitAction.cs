namespace Common.Fsm.Action
{
    /// <summary>
    /// Waits a time on a named timeline (the engine's frame time if the name is null), then sends
    /// the finish event. Each entry starts the wait over.
    /// </summary>
    public class TimedWaitAction : FsmAction
    {
        private readonly string finishEvent;
        private readonly CountdownTimer timer;

        public TimedWaitAction(FsmState owner, string timeReferenceName, string finishEvent)
            : base(owner)
        {
            this.finishEvent = finishEvent;
            timer = new CountdownTimer(0f, timeReferenceName);
        }

        /// <summary>
        /// Sets the time to wait.
        /// </summary>
        public void Init(float waitTime)
        {
            timer.Reset(waitTime);
        }

        public override void OnEnter()
        {
            timer.Reset();
        }

        public override void OnUpdate()
        {
            timer.Update();
            if (timer.HasElapsed())
            {
                Owner.SendEvent(finishEvent);
            }
        }
    }
}
