/*
 * Holds the number of transferee students admitted for one year level and derives the daily
 * subsidy and the tuition they bring. The count is a reactive property so displays can subscribe
 * to changes. Both YearLevel and StudentCount are marked for persistence.
 */
using Common;
using System;
using UniRx;

namespace Game {
    public class TransfereeAdmissionEntry {

        static IntGameVariable[] SUBSIDIES = new IntGameVariable[] {
            new IntGameVariable("FreshmenSubsidyPerStudent"),
            new IntGameVariable("SophomoreSubsidyPerStudent"),
            new IntGameVariable("JuniorSubsidyPerStudent"),
            new IntGameVariable("SeniorSubsidyPerStudent")
        };

        static IntGameVariable[] TUITION = new IntGameVariable[] {
            new IntGameVariable("FreshmenTuitionPerStudent"),
            new IntGameVariable("SophomoreTuitionPerStudent"),
            new IntGameVariable("JuniorTuitionPerStudent"),
            new IntGameVariable("SeniorTuitionPerStudent")
        };

        static readonly IntGameVariable DAYS_PER_YEAR = new IntGameVariable("DaysPerYear");

        /// <summary>
        /// Expected to be 1 to 4, since it minus one indexes the per-level tables; other values
        /// throw IndexOutOfRangeException.
        /// </summary>
        int yearLevel;
        ReactiveProperty<int> studentCount = new ReactiveProperty<int>(0);

        [Persist]
        public int YearLevel {
            get {
                return yearLevel;
            }

            set {
                yearLevel = value;
            }
        }

        [Persist(0)]
        public int StudentCount {
            get {
                return studentCount.Value;
            }

            set {
                studentCount.Value = value;
            }
        }

        public int TotalSubsidy {
            get {
                // Integer division runs before the multiplication, so the daily amount per student
                // is truncated first: with 1000 per year and 365 days, each student brings 2 and
                // three students bring 6.
                return StudentCount * (SUBSIDIES[YearLevel - 1].Value / DAYS_PER_YEAR.Value);
            }
        }

        public int TotalTuition {
            get {
                return StudentCount * TUITION[YearLevel - 1].Value;
            }
        }

        public void SubscribeToStudentCount(Action<int> observer) {
            studentCount.Subscribe(observer);
        }

        public void Increment() {
            studentCount.Value += 1;
        }

        public void Decrement() {
            int newStudentCount = studentCount.Value - 1;
            // Clamps at zero, so decrementing an empty count leaves it at 0.
            studentCount.Value = newStudentCount < 0 ? 0 : newStudentCount;
        }

        public void ResetStudentCount() {
            studentCount.Value = 0;
        }
    }
}
