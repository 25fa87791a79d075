/*
 * Fills the detail panel for the selected teacher. It shows the portrait and name through its own
 * thumbnail, the degree text, the yearly salary as the signing amount, the per-day wage, and one
 * bar per subject ability. HireTeacherPanelHandler calls UpdateDisplay whenever the selection
 * changes.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    internal class TeacherInfoDisplay : AcademiaComponent
    {
        [SerializeField]
        private TeacherThumbnailDisplay thumbnailDisplay;

        [SerializeField]
        private Text degreeLabel;

        [SerializeField]
        private Text signingBonusLabel;

        [SerializeField]
        private Text salaryLabel;

        [SerializeField]
        private TeacherSubjectInfoDisplay[] subjectInfo;

        private static readonly Common.IntGameVariable DAYS_PER_YEAR = new Common.IntGameVariable("DaysPerYear");

        private void Start()
        {
            Assertion.AssertNotNull(this.thumbnailDisplay);
            Assertion.AssertNotNull(this.degreeLabel);
            Assertion.AssertNotNull(this.signingBonusLabel);
            Assertion.AssertNotNull(this.salaryLabel);
            Assertion.Assert(this.subjectInfo.Length > 0);
        }

        public void UpdateDisplay(TeacherData teacher)
        {
            this.thumbnailDisplay.UpdateDisplay(teacher);
            this.degreeLabel.text = teacher.Degree.LocalizedDescription;
            this.signingBonusLabel.text = "${0}".FormatWith(teacher.YearlySalary.AsCommaSeparated());

            string day = LocalizationCenter.GetTranslation("Day");
            // Uses the same truncating division as TeacherData.DailySalary; for example, 4500 a
            // year over 365 days shows $12 per localized day.
            int dailySalary = teacher.YearlySalary / DAYS_PER_YEAR.Value;
            this.salaryLabel.text = string.Format("${0}/{1}", dailySalary.AsCommaSeparated(), day);

            this.UpdateSubjects(teacher);
        }

        /// <summary>
        /// Pairs abilities with subject widgets by position. There must be at least as many widgets
        /// as abilities, and any extra widgets keep whatever they last showed.
        /// </summary>
        private void UpdateSubjects(TeacherData teacher)
        {
            int index = 0;
            foreach (TeacherAbility ability in teacher.Abilities)
            {
                this.subjectInfo[index].UpdateDisplay(ability);
                ++index;
            }
        }
    }
}
