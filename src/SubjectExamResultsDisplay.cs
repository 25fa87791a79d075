/*
 * One subject row in the student detail panel. It shows a score bar and a pass or fail icon, and
 * is hidden or shown as a whole by the details handler.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    internal class SubjectExamResultsDisplay : AcademiaComponent
    {
        [SerializeField] private SubjectBarDisplay subjectBar = default;
        [SerializeField] private Image passOrFailIcon = default;
        [SerializeField] private Sprite passSprite = default;
        [SerializeField] private Sprite failSprite = default;

        private void Awake()
        {
            Assertion.AssertNotNull(subjectBar);
            Assertion.AssertNotNull(passOrFailIcon);
            Assertion.AssertNotNull(passSprite);
            Assertion.AssertNotNull(failSprite);
        }

        public void UpdateDisplay(SubjectLearningData data, int score, bool passed)
        {
            // The bar gets the raw score, which is the 0 to 100 hit count from StudentExamResult.
            // The icon follows the separate pass flag.
            subjectBar.UpdateDisplay(data.Subject, score);
            passOrFailIcon.sprite = passed ? passSprite : failSprite;
        }

        /// <summary>
        /// Show and Hide toggle both parts together so the bar and icon never go out of step.
        /// </summary>
        public void Show()
        {
            subjectBar.Show();
            passOrFailIcon.gameObject.Activate();
        }

        public void Hide()
        {
            subjectBar.Hide();
            passOrFailIcon.gameObject.Deactivate();
        }
    }
}
