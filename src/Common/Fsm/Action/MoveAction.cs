using UnityEngine;

namespace Common.Fsm.Action
{
    /// <summary>
    /// Moves a transform in a straight line over a duration of engine frame time, then sends the
    /// finish event.
    /// </summary>
    public class MoveAction : FsmAction
    {
        private readonly CountdownTimer timer = new CountdownTimer(0f);
        private Transform transform;
        private Vector3 from;
        private Vector3 to;
        private string finishEvent;

        public MoveAction(FsmState owner) : base(owner)
        {
        }

        public void Init(Transform transform, Vector3 from, Vector3 to, float duration, string finishEvent)
        {
            this.transform = transform;
            this.from = from;
            this.to = to;
            this.finishEvent = finishEvent;
            timer.Reset(duration);
        }

        public override void OnEnter()
        {
            timer.Reset();
            transform.position = from;
        }

        /// <summary>
        /// On the frame the time is up the transform is put exactly on the destination.
        /// </summary>
        public override void OnUpdate()
        {
            timer.Update();
            if (timer.HasElapsed())
            {
                transform.position = to;
                Owner.SendEvent(finishEvent);
                return;
            }
            transform.position = from + (to - from) * timer.GetRatio();
        }
    }
}
