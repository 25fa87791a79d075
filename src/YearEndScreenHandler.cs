/*
 * Opens the exam-results view one frame after the year-end screen opens. Moving to the next year
 * closes the results, grid and evaluation panels, then signals that exam results are done.
 */
using System.Collections;

namespace Game
{
    public class YearEndScreenHandler : SignalHandlerAcademiaComponent
    {
        protected override void Awake()
        {
            base.Awake();

            AddSignalListener(GameSignals.OPEN_YEAR_END_RESULTS_SCREEN, OnOpen);
        }

        private void OnOpen(Common.Signal.ISignalParameters parameters)
        {
            StartCoroutine(ToggleExamResults());
        }

        private IEnumerator ToggleExamResults()
        {
            // Yielding null resumes on the next frame, so TOGGLE_EXAM_RESULTS_ON is dispatched one
            // frame after OPEN_YEAR_END_RESULTS_SCREEN is handled.
            yield return null;
            GameSignals.TOGGLE_EXAM_RESULTS_ON.Dispatch();
        }

        public void TransitionToNextYear()
        {
            // The three panels are closed before EXAM_RESULTS_DONE goes out.
            GameSignals.CLOSE_EXAM_RESULTS.Dispatch();
            GameSignals.CLOSE_STUDENT_RESULTS_GRID.Dispatch();
            GameSignals.CLOSE_EVALUATION_PANEL.Dispatch();
            GameSignals.EXAM_RESULTS_DONE.Dispatch();
        }
    }
}
