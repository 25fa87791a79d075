/*
 * Keeps the school's daily cashflow as a tree of CashflowEntry rows and settles the net once per
 * day. Awake fills the year-level array and links the tree under the Total root before adding
 * listeners, so every handler writes into rows already in the tree. The staff-wage and utility
 * rows are updated by helper objects that receive their own signals. The other handlers each
 * recompute one kind of row, and all but the detention handler then dispatch CASHFLOW_CHANGED. The
 * net of the root's totals is both paid out on day change and served through the DailyCashflow
 * query.
 */
using Common;
using Common.Query;
using Common.Signal;

using UnityEngine;

using System.Collections;

namespace Game {
    public class CashflowManager : SignalHandlerAcademiaComponent {

        private static readonly IntGameVariable PRICE_PER_FOOD_CRATE = new IntGameVariable("PricePerFoodCrate");
        private static readonly IntGameVariable DETENTION_ROOM_COST_PER_DAY = new IntGameVariable("DetentionRoomCostPerDay");
        private static readonly IntGameVariable DAYS_PER_YEAR = new IntGameVariable("DaysPerYear");

        private CashflowEntry rootEntry = new CashflowEntry("Total");
        private CashflowEntry studentSubsidyEntry = new CashflowEntry("StudentSubsidy");
        private CashflowEntry freshmenEntry = new CashflowEntry("Freshmen");
        private CashflowEntry sophomoreEntry = new CashflowEntry("Sophomore");
        private CashflowEntry juniorEntry = new CashflowEntry("Junior");
        private CashflowEntry seniorEntry = new CashflowEntry("Senior");
        private StaffWagesCashflow staffWagesCashflow = new StaffWagesCashflow();
        private UtilitiesCashflow utilitiesCashflow = new UtilitiesCashflow();
        private CashflowEntry foodEntry = new CashflowEntry("FoodIngredients");
        private CashflowEntry detentionRoom = new CashflowEntry("DetentionRoom");

        /// <summary>
        /// Indexed by year level minus one, so index 0 is freshmen. It is filled in Awake because a
        /// field initializer cannot refer to the other instance fields.
        /// </summary>
        private readonly CashflowEntry[] cashflowPerYearLevel = new CashflowEntry[4];

        protected override void Awake() {
            base.Awake();

            cashflowPerYearLevel[0] = freshmenEntry;
            cashflowPerYearLevel[1] = sophomoreEntry;
            cashflowPerYearLevel[2] = juniorEntry;
            cashflowPerYearLevel[3] = seniorEntry;

            PrepareCashflowTree();
            AddSignalListener(GameSignals.STUDENT_COUNT_CHANGED, OnStudentCountChanged);
            AddSignalListener(GameSignals.MANAGED_CHARACTER_ADDED, staffWagesCashflow.OnStaffAdded);
            AddSignalListener(GameSignals.MANAGED_CHARACTER_REMOVED, staffWagesCashflow.OnStaffRemoved);

            AddSignalListener(GameSignals.OBJECT_ADDED, utilitiesCashflow.OnObjectAdded);
            AddSignalListener(GameSignals.OBJECT_REMOVED, utilitiesCashflow.OnObjectRemoved);

            AddSignalListener(GameSignals.FOOD_DELIVERED, UpdateFoodEntry);
            AddSignalListener(GameSignals.DESERIALIZATION_DONE, UpdateFoodEntry);
            AddSignalListener(GameSignals.DESERIALIZATION_DONE, UpdateDetentionRoom);

            AddSignalListener(GameSignals.DETENTION_ROOM_COUNT_CHANGED, UpdateDetentionRoom);

            AddSignalListener(GameSignals.DAY_CHANGED, ProcessCashflow);

            // Answers the DailyCashflow query with the live net total, and OnDestroy removes this
            // resolver again.
            QuerySystem.RegisterResolver("DailyCashflow", (request) => {
                return DailyCashflow;
            });
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            QuerySystem.RemoveResolver("DailyCashflow");
        }

        private void PrepareCashflowTree() {
            studentSubsidyEntry.AddChild(freshmenEntry);
            studentSubsidyEntry.AddChild(sophomoreEntry);
            studentSubsidyEntry.AddChild(juniorEntry);
            studentSubsidyEntry.AddChild(seniorEntry);

            rootEntry.AddChild(studentSubsidyEntry);
            rootEntry.AddChild(staffWagesCashflow.RootEntry);
            rootEntry.AddChild(utilitiesCashflow.RootEntry);
            rootEntry.AddChild(foodEntry);
            rootEntry.AddChild(detentionRoom);
        }

        private void UpdateFoodEntry(ISignalParameters parameters) {
            StartCoroutine(UpdateFoodEntry());
        }

        /// <summary>
        /// Waits one frame, then prices the whole delivered stock. For example, 5 crates at a
        /// PricePerFoodCrate of 20 set the food expense to 100, replacing the old value rather than
        /// adding to it.
        /// </summary>
        private IEnumerator UpdateFoodEntry() {
            yield return null;

            int stockCount = QuerySystem.Query<int>("GetFoodDeliveryStockCount");
            foodEntry.SetExpense(stockCount * PRICE_PER_FOOD_CRATE.Value);

            GameSignals.CASHFLOW_CHANGED.Dispatch();
        }

        /// <summary>
        /// Recomputes the detention expense from the current room count, so 2 rooms at 50 per day
        /// give 100. It dispatches no CASHFLOW_CHANGED, so the panel shows the new value on its
        /// next refresh.
        /// </summary>
        private void UpdateDetentionRoom(ISignalParameters parameters) {
            int count = QueryManager.Query<GetDetentionRoomCount, int>(GetDetentionRoomCount.INSTANCE);
            int detentionRoomCost = count * DETENTION_ROOM_COST_PER_DAY.Value;
            detentionRoom.SetExpense(detentionRoomCost);
        }

        private void OnStudentCountChanged(ISignalParameters parameters) {
            // A promotion takes a student off one year level and onto the next, so every level's
            // row is refreshed, not only the signal's student's.
            for (int yearLvel = 1; yearLvel <= cashflowPerYearLevel.Length; ++yearLvel) {
                CashflowEntry entry = cashflowPerYearLevel[yearLvel - 1];

                // Income is recomputed from the whole year level's student count.
                YearLevel record = YearLevel.Convert(yearLvel);
                // The float cast keeps the daily rate fractional: 1000 per year over 365 days is
                // about 2.74, so 30 students give 82 after the final int truncation, where integer
                // division would give 60.
                float subsidyPerDay = (float)record.SubsidyPerYear / DAYS_PER_YEAR.Value;
                entry.SetIncome((int)(record.StudentCount * subsidyPerDay));
            }

            GameSignals.CASHFLOW_CHANGED.Dispatch();
        }

        public CashflowEntry RootEntry {
            get {
                return rootEntry;
            }
        }

        private void ProcessCashflow(ISignalParameters parameters) {
            StartCoroutine(ProcessCashflow());
        }

        /// <summary>
        /// Waits three seconds after the day change, then sends the net of root income minus
        /// expense as a positive Value. A net of zero or more goes out with ADD_FUNDS, while a net
        /// of -120 sends USE_FUNDS with 120.
        /// </summary>
        private IEnumerator ProcessCashflow() {
            yield return new WaitForSeconds(3);

            int dailyCashflow = DailyCashflow;
            var signal = GameSignals.ADD_FUNDS;

            if (dailyCashflow < 0) {
                signal = GameSignals.USE_FUNDS;
                dailyCashflow = -dailyCashflow;
            }

            signal.ClearParameters();
            signal.AddParameter("Value", dailyCashflow);
            signal.AddParameter("Item", LocalizationCenter.GetTranslation("CashFlow"));
            signal.Dispatch();
        }

        private int DailyCashflow {
            get {
                return rootEntry.TotalIncome - rootEntry.TotalExpense;
            }
        }

        /// <summary>
        /// Static entry point for code without a reference to this component; it goes through the
        /// query system and relies on the resolver registered in Awake.
        /// </summary>
        public static int GetDailyCashflow() {
            IQueryRequest request = QuerySystem.Start("DailyCashflow");
            return QuerySystem.Complete<int>(request);
        }
    }
}
