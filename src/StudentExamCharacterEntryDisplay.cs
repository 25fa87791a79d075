/*
 * Grid entry for one student on the exam-results screen. When updated, it caches the student's
 * StudentExamResult and colours its background green or red by the pass result. Turning its toggle
 * on broadcasts that result, so the details panel can show it.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    internal class StudentExamCharacterEntryDisplay : CharacterEntryDisplay
    {
       

        public override void UpdateDisplay(Character character)
        {
            base.UpdateDisplay(character);

            var student = character.GetComponent<Student>();
            Assertion.AssertNotNull(student);

            // The cached result is used by Toggle and UpdateBackgroundColor. UpdateDisplay must
            // therefore run before either of them.
            examResult = character.GetComponent<StudentExamResult>();
            Assertion.AssertNotNull(examResult);

            UpdateBackgroundColor();
        }

        /// <summary>
        /// Setting the background colour changes only the passed colour, then repaints. Reading it
        /// returns the passed colour, whichever colour is currently shown.
        /// </summary>
        public override Color BackgroundColor
        {
            get { return passedColor; }
            set { PassedColor = value; }
        }

        public bool Toggle
        {
            set
            {
                // Only switching on dispatches. Switching off does nothing, so the details panel
                // keeps its last selection.
                if (value)
                {
                    var signal = GameSignals.SELECT_STUDENT_EXAM_RESULT;
                    signal.ClearParameters();
                    signal.AddParameter("StudentExamResult", examResult);
                    signal.Dispatch();
                }
            }
        }

        //

        private Color PassedColor
        {
            get { return passedColor; }
            set
            {
                passedColor = value;
                UpdateBackgroundColor();
            }
        }

        //

        private void UpdateBackgroundColor()
        {
            if (examResult.PassedSchoolYear)
            {
                Background.color = passedColor;
            }
            else 
            {
                Background.color = failedColor;
            }
        }

        //

        [SerializeField] private Color passedColor = ColorUtils.GREEN;
        [SerializeField] private Color failedColor = ColorUtils.RED;
        private StudentExamResult examResult;
    }
}
