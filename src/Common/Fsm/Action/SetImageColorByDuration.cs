using UnityEngine;
using UnityEngine.UI;

namespace Common.Fsm.Action
{
    /// <summary>
    /// Blends an image's color from one color to another over a duration on a named timeline,
    /// then sends the finish event.
    /// </summary>
    public class SetImageColorByDuration : FsmAction
    {
        private readonly CountdownTimer timer;
        private Image image;
        private Color from;
        private Color to;
        private string finishEvent;

        public SetImageColorByDuration(FsmState owner, string timeReferenceName) : base(owner)
        {
            timer = new CountdownTimer(0f, timeReferenceName);
        }

        public void Init(Image image, Color from, Color to, float duration, string finishEvent)
        {
            this.image = image;
            this.from = from;
            this.to = to;
            this.finishEvent = finishEvent;
            timer.Reset(duration);
        }

        public override void OnEnter()
        {
            timer.Reset();
            image.color = from;
        }

        /// <summary>
        /// On the frame the time is up the image gets exactly the end color.
        /// </summary>
        public override void OnUpdate()
        {
            timer.Update();
            if (timer.HasElapsed())
            {
                image.color = to;
                Owner.SendEvent(finishEvent);
                return;
            }
            image.color = Color.Lerp(from, to, timer.GetRatio());
        }
    }
}
