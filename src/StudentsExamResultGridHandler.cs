/*
 * Rebuilds the per-year student grids and count labels whenever UPDATE_STUDENTS_EXAM_RESULT_GRID
 * fires. ExamResultsHandler fires it after processing exams. The grids, the labels and the
 * per-year counts are indexed by year level minus one.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    internal class StudentsExamResultGridHandler : AcademiaComponent
    {
        [SerializeField] private Text[] yearLevelCountLabels = default;
        [SerializeField] private CharacterGrid[] yearLevelGrids = default;

        private int[] studentPerYearCount;
        private StudentManager studentManager;

        private void Awake()
        {
            Assertion.Assert(yearLevelCountLabels.Length > 0);
            Assertion.Assert(yearLevelGrids.Length > 0);

            // The counts array is sized from the labels. The grid array is indexed the same way,
            // so both arrays must cover every year level a student can have.
            studentPerYearCount = new int[yearLevelCountLabels.Length];
            for (int i = 0; i < studentPerYearCount.Length; ++i)
            {
                studentPerYearCount[i] = 0;
            }

            GameSignals.UPDATE_STUDENTS_EXAM_RESULT_GRID.AddListener(UpdateDisplay);
        }

        private void OnDestroy()
        {
            GameSignals.UPDATE_STUDENTS_EXAM_RESULT_GRID.RemoveListener(UpdateDisplay);
        }

        private void UpdateDisplay(Common.Signal.ISignalParameters parameters)
        {
            // The student manager is looked up on the first update and then cached.
            if (studentManager == null)
            {
                studentManager = Common.Query.QuerySystem.Query<StudentManager>("GetStudentManager");
                Assertion.AssertNotNull(studentManager);
            }

            // The grids and counts are cleared first so that a rebuild does not duplicate students
            // from the previous update.
            for (int i = 0; i < yearLevelGrids.Length; ++i)
            {
                yearLevelGrids[i].Clear();
            }

            for (int i = 0; i < studentPerYearCount.Length; ++i)
            {
                studentPerYearCount[i] = 0;
            }

            for (int i = 0; i < studentManager.StudentCount; ++i)
            {
                var student = studentManager.GetStudentAt(i);
                // Year levels are 1-based, so a year 2 student goes to grid and count index 1.
                var yearLevel = student.YearLevel - 1;
                yearLevelGrids[yearLevel].Add(student.Character);
                studentPerYearCount[yearLevel]++;
            }

            for (int i = 0; i < yearLevelCountLabels.Length; ++i)
            {
                yearLevelCountLabels[i].text = studentPerYearCount[i].ToString();
            }
        }
    }
}
