/*
 * A mode that turns something on when it starts and off when it pauses. Start clears blocking UI
 * and dispatches the on signal, passing the requestor when one is set. Pause dispatches the off
 * signal if one was given.
 */
using Common.Signal;

namespace Game
{
    internal class ToggleSignalInputProcess : InputProcessAdapter
    {
        private readonly Signal onSignal;
        private readonly Signal offSignal;

        public ToggleSignalInputProcess(Signal onSignal, Signal offSignal)
        {
            this.onSignal = onSignal;
            this.offSignal = offSignal;
        }

        public override void Start()
        {
            base.Start();
            GameSignals.CLEAR_BLOCKING_UI.Dispatch();

            // Cleared each start so a requestor from an earlier start is not sent again when none
            // is set now.
            onSignal.ClearParameters();

            if (Requestor != null)
            {
                onSignal.AddParameter("Requestor", Requestor);
            }

            onSignal.Dispatch();
        }

        public override void Pause()
        {
            base.Pause();

            if (offSignal != null)
            {
                offSignal.Dispatch();
            }
        }

        /// <summary>
        /// Never suspended over UI, so the mode keeps running while the pointer is on panels.
        /// </summary>
        public override bool SuspendIfOverUi => false;
    }
}
