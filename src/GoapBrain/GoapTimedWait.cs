/*
 * Atomic action that reports RUNNING from Start and from each Update until a countdown restarted
 * with WaitDuration has elapsed, then reports SUCCESS.
 */
using Common;
using UnityEngine;

namespace GoapBrain {

    [Group("GoapBrain.General")]
    public class GoapTimedWait : GoapAtomAction {

        private CountdownTimer timer;

        public GoapTimedWait() {}

        public GoapTimedWait(float duration) : this() {
            this.duration = new NamedFloat();
            this.duration.Name = "duration";
            this.duration.Value = duration;
        }

        public NamedString timeReferenceName {get; set;}
        public NamedFloat duration {get; set;}

        public override GoapResult Start(GoapAgent agent) {
            // The timer is created only once, on the first Start, using the time reference named
            // by timeReferenceName. Later starts reuse it, and Reset restarts it with WaitDuration
            // every time.
            if (timer == null) {
                timer = new CountdownTimer(1.0f, timeReferenceName.Value);
            }

            timer.Reset(WaitDuration);
            
            return GoapResult.RUNNING;
        }

        /// <summary>
        /// Subclasses may override this to compute the length; by default it reads the duration
        /// field.
        /// </summary>
        protected virtual float WaitDuration { get {
            return duration.Value;
        } }

        /// <summary>
        /// Relies on Start having created the timer; it is null before the first Start.
        /// </summary>
        public override GoapResult Update(GoapAgent agent) {            
            timer.Update();
            if (timer.HasElapsed()) {
                return GoapResult.SUCCESS;
            }
            return GoapResult.RUNNING;
        }
    }
}
