/*
 * Keeps the staff-wage subtree of the cashflow, with one child entry per staff type under
 * StaffWages. These rows are created in the constructor, so every type has a row before any staff
 * arrives. When a managed character is added or removed, only that character's staff type is
 * recomputed from scratch and CASHFLOW_CHANGED is sent. Teacher wages come from the
 * ComputeTeachersDailyWage query.
 */
using Common;
using Common.Query;
using Common.Signal;

using UnityEngine;

using System.Collections;
using System.Collections.Generic;

namespace Game {
    public class StaffWagesCashflow {
        private static readonly IntGameVariable DAYS_PER_YEAR = new IntGameVariable("DaysPerYear");

        private CashflowEntry staffWagesEntry = new CashflowEntry("StaffWages");
        private Dictionary<StaffType, CashflowEntry> map = new Dictionary<StaffType, CashflowEntry>();

        public StaffWagesCashflow() {
            IEnumerable<StaffType> staffTypes = StaffType.All();

            foreach (StaffType staffType in staffTypes) {
                CashflowEntry item = new CashflowEntry(staffType.Id);
                map[staffType] = item;

                staffWagesEntry.AddChild(item);
            }
        }

        public CashflowEntry RootEntry {
            get {
                return staffWagesEntry;
            }
        }

        public void OnStaffAdded(ISignalParameters parameters) {
            GameObject characterGo = parameters.GetParameter("ManagedCharacter") as GameObject;
            UpdateEntry(characterGo);
        }

        public void OnStaffRemoved(ISignalParameters parameters) {
            GameObject characterGo = parameters.GetParameter("ManagedCharacter") as GameObject;
            UpdateEntry(characterGo);
        }

        private void UpdateEntry(GameObject characterGo) {
            Staff staff = characterGo.GetComponent<Staff>();
            Assertion.AssertNotNull(staff);

            UpdateEntry(staff.StaffType);
        }

        private void UpdateEntry(StaffType staffType) {
            CashflowEntry entry = map[staffType];

            if (staffType == StaffType.TEACHER) {
                entry.SetExpense(QuerySystem.Query<int>("ComputeTeachersDailyWage"));

            } else {
                // Integer division happens before the multiply, so a yearly salary of 36500 over
                // 365 days gives 100 and 3 staff cost 300; any remainder of the division is
                // dropped.
                entry.SetExpense(staffType.Count * (staffType.YearlySalary / DAYS_PER_YEAR.Value));
            }
            
            GameSignals.CASHFLOW_CHANGED.Dispatch();
        }
    }
}
