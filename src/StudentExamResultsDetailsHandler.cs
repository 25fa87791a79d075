/*
 * Fills the detail panel for the student picked in the exam-results grid. It responds to
 * SELECT_STUDENT_EXAM_RESULT, and the chosen result stays readable through SelectedStudentResult.
 * Filling the panel writes the portrait, name, year, per-subject bars and pass counts. It also
 * writes the pass ratio and the overall verdict, each coloured by ratio. The panel then asks to be
 * opened, and closing the main grid closes it too.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    internal class StudentExamResultsDetailsHandler : AcademiaComponent
    {
        [SerializeField] private Color passedColor = ColorUtils.GREEN;
        [SerializeField] private Color failedColor = ColorUtils.RED;

        [SerializeField] private CharacterUiPortrait portrait = default;
        [SerializeField] private Image portraitBackground = default;
        [SerializeField] private Text nameLabel = default;
        [SerializeField] private Text yearLabel = default;
        [SerializeField] private SubjectExamResultsDisplay[] subjectDisplays = default;
        [SerializeField] private Text passCountLabel = default;
        [SerializeField] private Text failCountLabel = default;
        [SerializeField] private RatioColoredText percentageLabel = default;
        [SerializeField] private RatioColoredText overallResultLabel = default;

        private StudentExamResult selectedStudentResult;
        private RectTransform selfRectTransform;

        //

        internal StudentExamResult SelectedStudentResult
        {
            get
            {
                return selectedStudentResult;
            }
        }

        //

        private void Awake()
        {
            Assertion.AssertNotNull(portrait);
            Assertion.AssertNotNull(portraitBackground);
            Assertion.AssertNotNull(nameLabel);
            Assertion.AssertNotNull(yearLabel);
            Assertion.Assert(subjectDisplays.Length > 0);
            Assertion.AssertNotNull(passCountLabel);
            Assertion.AssertNotNull(failCountLabel);
            Assertion.AssertNotNull(percentageLabel);
            Assertion.AssertNotNull(overallResultLabel);
            selfRectTransform = GetComponent<RectTransform>();
            Assertion.AssertNotNull(selfRectTransform);

            // These listeners are added directly to the signals. OnDestroy removes them so the
            // signals stop calling a destroyed component.
            GameSignals.SELECT_STUDENT_EXAM_RESULT.AddListener(SelectExamResult);
            GameSignals.CLOSE_STUDENT_RESULTS_GRID.AddListener(OnMainGridClosed);
        }

        private void OnDestroy()
        {
            GameSignals.SELECT_STUDENT_EXAM_RESULT.RemoveListener(SelectExamResult);
            GameSignals.CLOSE_STUDENT_RESULTS_GRID.RemoveListener(OnMainGridClosed);
        }

        private void SelectExamResult(Common.Signal.ISignalParameters paremeters)
        {
            var studentResult = paremeters.GetParameter("StudentExamResult") as StudentExamResult;
            Select(studentResult);
        }

        private void Select(StudentExamResult studentResult)
        {
            selectedStudentResult = studentResult;
            // The result must come with a Student. A null parameter fails here on the first
            // dereference.
            portrait.UpdateDisplay(studentResult.Student.View);
            portraitBackground.color = selectedStudentResult.PassedSchoolYear ? passedColor : failedColor;
            nameLabel.text = studentResult.Student.Character.CharacterName;
            yearLabel.text = YearLevel.Convert(studentResult.Student.YearLevel).LocalizedDescription;

            UpdateSubjectsDisplay();

            passCountLabel.text = selectedStudentResult.PassCount.ToString();
            failCountLabel.text = selectedStudentResult.FailCount.ToString();

            // PassPercentage is a 0 to 1 fraction. It is used both for the text and as the
            // colouring ratio.
            percentageLabel.UpdateDisplay(selectedStudentResult.PassPercentage.ToPercentText(), selectedStudentResult.PassPercentage);
            var result = selectedStudentResult.PassedSchoolYear ? LocalizationCenter.GetTranslation("Passed") : LocalizationCenter.GetTranslation("Failed");
            // The verdict uses the extremes of the ratio scale: 1 for passed and 0 for failed.
            overallResultLabel.UpdateDisplay(result, selectedStudentResult.PassedSchoolYear ? 1.0f : 0.0f);

            GuiUtils.FiddleChildPositions(selfRectTransform);
            GameSignals.OPEN_STUDENT_EXAM_RESULTS_DETAILS.Dispatch();
        }

        private void UpdateSubjectsDisplay()
        {
            // All rows are hidden first so that rows left over from a student with more subjects
            // do not stay visible.
            for (int i = 0; i < subjectDisplays.Length; ++i)
            {
                subjectDisplays[i].Hide();
            }

            var learning = selectedStudentResult.Student.SubjectLearning;
            var subjects = learning.Subjects;
            int subjectDisplayIndex = 0;
            // One display row is used per subject, in subject order. subjectDisplays must
            // therefore hold at least as many rows as the student has subjects.
            foreach (var subjectData in subjects)
            {
                var score = selectedStudentResult.GetScore(subjectData.Subject);
                var passed = selectedStudentResult.HasPassed(subjectData.Subject);
                subjectDisplays[subjectDisplayIndex].UpdateDisplay(subjectData, score, passed);
                subjectDisplays[subjectDisplayIndex].Show();

                ++subjectDisplayIndex;
            }
        }

        private void OnMainGridClosed(Common.Signal.ISignalParameters parameters)
        {
            // Closing the student grid also closes this detail panel.
            GameSignals.CLOSE_STUDENT_EXAM_RESULTS_DETAILS.Dispatch();
        }
    }
}
