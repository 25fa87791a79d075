/*
 * Requests a scene transition whose action closes the exam animation screen and opens the year-end
 * results screen.
 */
using UnityEngine;

namespace Game
{
    public class ExamAnimationScreenHandler : AcademiaComponent
    {
        void Awake()
        {
        }

        public void TransitionToExamResults()
        {
            var signal = GameSignals.REQUEST_SCENE_TRANSITION;
            signal.ClearParameters();
            // The action is carried on the signal. It runs only when the transition handler
            // invokes it.
            signal.AddParameter("TransitionAction", new System.Action(TransitionAction));
            signal.Dispatch();
        }

        private void TransitionAction()
        {
            GameSignals.CLOSE_EXAM_ANIMATION_SCREEN.Dispatch();
            GameSignals.OPEN_YEAR_END_RESULTS_SCREEN.Dispatch();
        }
    }
}
