/*
 * Tracks how many students are in each year level from signals and serves those counts through
 * four year-named queries. It re-dispatches STUDENT_COUNT_CHANGED after each change. An addition
 * counts the student at its year, and a year change moves one count from the previous year to the
 * new one. A removal takes the student off unless it has graduated, because its year change
 * already took it off. Array indices are year level minus one.
 */
using Common.Query;
using Common.Signal;
using UnityEngine;

namespace Game
{
    public class StudentCountManager : SignalHandlerAcademiaComponent
    {
        /// <summary>
        /// One entry per year level, index 0 for year 1; the size comes from YearLevel.ALL, while
        /// the queries and the clamp below use years 1 to 4.
        /// </summary>
        private readonly int[] countPerYearLevel = new int[YearLevel.ALL.Length];

        protected override void Awake()
        {
            base.Awake();

            AddSignalListener(GameSignals.STUDENT_ADDED, OnStudentAdded);
            AddSignalListener(GameSignals.STUDENT_REMOVED, OnStudentRemoved);
            AddSignalListener(GameSignals.STUDENT_YEAR_LEVEL_CHANGED, OnYearLevelChanged);

            QuerySystem.RegisterResolver("GetFreshmenCount", (request) => { return GetStudentCount(1); });
            QuerySystem.RegisterResolver("GetSophomoreCount", (request) => { return GetStudentCount(2); });
            QuerySystem.RegisterResolver("GetJuniorCount", (request) => { return GetStudentCount(3); });
            QuerySystem.RegisterResolver("GetSeniorCount", (request) => { return GetStudentCount(4); });
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            QuerySystem.RemoveResolver("GetFreshmenCount");
            QuerySystem.RemoveResolver("GetSophomoreCount");
            QuerySystem.RemoveResolver("GetJuniorCount");
            QuerySystem.RemoveResolver("GetSeniorCount");
        }

        private void OnStudentAdded(ISignalParameters parameters)
        {
            Student student = parameters.GetParameter("Student") as Student;
            IncrementStudentCount(student.YearLevel);

            Signal signal = GameSignals.STUDENT_COUNT_CHANGED;
            signal.ClearParameters();
            signal.AddParameter("Student", student);
            signal.Dispatch();
        }

        private void OnStudentRemoved(ISignalParameters parameters)
        {
            Student student = parameters.GetParameter("Student") as Student;
            // Clamped so that a graduate at level 5 still maps to a valid entry: year 4, index 3.
            int yearLevel = Mathf.Clamp(student.YearLevel, 1, 4);
            if (!student.Graduated)
            {
                DecrementStudentCount(yearLevel);
            }

            Signal signal = GameSignals.STUDENT_COUNT_CHANGED;
            signal.ClearParameters();
            signal.AddParameter("Student", student);
            signal.Dispatch();

            // A graduate was already taken off its old year when it was promoted, so removing it
            // does not count it off again; the floor keeps the counts from going negative.
            if (countPerYearLevel[yearLevel - 1] < 0)
            {
                countPerYearLevel[yearLevel - 1] = 0;
            }
        }

        private void OnYearLevelChanged(ISignalParameters parameters)
        {
            Student student = parameters.GetParameter("Student") as Student;
            // YearLevel has already been incremented, so the year left is one below. A student
            // moved from 2 to 3 passes 2 here, which decrements index 1.
            int yearLevel = student.YearLevel - 1;
            DecrementStudentCount(yearLevel);

            // A graduate, now at 5, has just been taken off year 4 and is added nowhere. No change
            // signal goes out here; the later removal sends one.
            if (student.Graduated)
            {
                return;
            }

            IncrementStudentCount(student.YearLevel);

            Signal signal = GameSignals.STUDENT_COUNT_CHANGED;
            signal.ClearParameters();
            signal.AddParameter("Student", student);
            signal.Dispatch();
        }

        /// <summary>
        /// Expects 1 to 4, matching the four queries registered in Awake.
        /// </summary>
        private int GetStudentCount(int yearLevel)
        {
            return countPerYearLevel[yearLevel - 1];
        }

        private void DecrementStudentCount(int yearLevel)
        {
            --countPerYearLevel[yearLevel - 1];
        }

        private void IncrementStudentCount(int yearLevel)
        {
            ++countPerYearLevel[yearLevel - 1];
        }
    }
}
