/*
 * Runs the year-end exams when PROCESS_EXAMS arrives through the SignalIntegrityHandler. It
 * processes every student's StudentExamResult and tallies passes and failures per year level. It
 * then broadcasts the overall pass percentage on NOTIFY_PASSING_RATE, which EvaluationPanelHandler
 * grades. The local grade label is filled through that handler's query resolvers. Finally the
 * per-year and total displays are refreshed and the student grid is asked to rebuild.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;
using Common.Signal;
using Common.Query;

namespace Game
{
    [RequireComponent(typeof(SignalIntegrityHandler))]
    internal class ExamResultsHandler : AcademiaComponent
    {
        [SerializeField] private YearLevelResultDisplay[] yearLevelResultDisplays = default;
        [SerializeField] private YearLevelResultDisplay totalDisplay = default;
        [SerializeField] private Text gradeLabel = default;

        private SignalIntegrityHandler signalIntegrity;
        private StudentManager studentManager;
        /// <summary>
        /// There is one tally per year level, indexed by year level minus one. The displays array
        /// must have the same length, and Awake asserts this.
        /// </summary>
        private ExamResultData[] yearLevelResults = new ExamResultData[YearLevel.ALL.Length];

        private void Awake()
        {
            Assertion.Assert(yearLevelResultDisplays.Length == YearLevel.ALL.Length);
            Assertion.AssertNotNull(gradeLabel);

            signalIntegrity = GetComponent<SignalIntegrityHandler>();
            signalIntegrity.Add(GameSignals.PROCESS_EXAMS, ProcessExams);

            for (int i = 0; i < yearLevelResults.Length; i++)
            {
                yearLevelResults[i] = new ExamResultData();
            }
        }

        private void ProcessExams(ISignalParameters parameters)
        {
            // The student manager is looked up on first use and cached.
            if (studentManager == null)
            {
                studentManager = QuerySystem.Query<StudentManager>("GetStudentManager");
                Assertion.AssertNotNull(studentManager);
            }

            for (int i = 0; i < yearLevelResults.Length; ++i)
            {
                // The tallies are cleared so that processing twice does not add to the earlier
                // counts.
                yearLevelResults[i].Reset();
            }

            int passCount = 0;
            for (int i = 0; i < studentManager.StudentCount; ++i)
            {
                var student = studentManager.GetStudentAt(i);
                var examResult = student.GetComponent<StudentExamResult>();
                examResult.Process(student.SubjectLearning);
                var yearResult = GetYearLevelExamResult(student.YearLevel);
                if (examResult.PassedSchoolYear)
                {
                    yearResult.AddPass();
                    ++passCount;
                }
                else 
                {
                    yearResult.AddFail();
                }
            }

            var notifyPassingRate = GameSignals.NOTIFY_PASSING_RATE;
            notifyPassingRate.ClearParameters();
            // The value is scaled to a percentage. For example, 30 passes out of 40 students give
            // 75.0.
            var passPercentage = ((float)passCount / (float)studentManager.StudentCount) * 100.0f;
            notifyPassingRate.AddParameter("Value", passPercentage);
            notifyPassingRate.Dispatch();
            UpdateGradeLabel(passPercentage);
            UpdateDisplay();
        }

        private void UpdateGradeLabel(float passingRate)
        {
            string grade = null;
            {
                // This resolves through the "ResolveEvaluationGrade" resolver, so Rate is passed
                // as a float.
                var request = QuerySystem.Start("ResolveEvaluationGrade");
                request.AddParameter("Criteria", "PassingRate");
                request.AddParameter("Rate",passingRate);
                grade = QuerySystem.Complete<string>(request);
            }

            gradeLabel.text = grade;

            {
                var request = QuerySystem.Start("GetGradeColor");
                request.AddParameter("Grade", grade);
                gradeLabel.color = QuerySystem.Complete<Color>(request);
            }
        }

        //

        private void UpdateDisplay()
        {
            // The totals row sums the per-year counts rather than reusing passCount.
            int passCount = 0;
            int failCount = 0;
            for (int i = 0; i < yearLevelResults.Length; ++i)
            {
                var yearResult = yearLevelResults[i];
                yearLevelResultDisplays[i].UpdateDisplay(yearResult.PassCount, yearResult.FailCount);
                passCount += yearResult.PassCount;
                failCount += yearResult.FailCount;
            }
            totalDisplay.UpdateDisplay(passCount, failCount);

            GameSignals.UPDATE_STUDENTS_EXAM_RESULT_GRID.Dispatch();
        }

        //

        private ExamResultData GetYearLevelExamResult(int yearLevel)
        {
            // Year levels are 1-based, so year 1 maps to index 0.
            return yearLevelResults[yearLevel - 1];
        }
    }
}
