/*
 * Opens a staff-hiring panel. Start clears blocking UI and then dispatches the panel-opening
 * signal it was given, and there is no per-frame work.
 */
using Common.Signal;

namespace Game
{
    internal class HireStaffPanelInputProcess : InputProcessAdapter
    {
        private readonly Signal panelOpenerSignal;

        public HireStaffPanelInputProcess(Signal panelOpenerSignal)
        {
            this.panelOpenerSignal = panelOpenerSignal;
        }

        public override void Start()
        {
            GameSignals.CLEAR_BLOCKING_UI.Dispatch();
            panelOpenerSignal.Dispatch();
        }
    }
}
