/*
 * Keeps a running daily utilities expense split into Water and Electricity rows under a Utilities
 * entry. Each added object adds its yearly water and electricity cost divided by days per year to
 * the matching row. Each removed object subtracts the same amount, so the rows hold the sum over
 * placed objects. Costs of zero or less leave a row alone, and each changed row sends its own
 * CASHFLOW_CHANGED.
 */
using Common;
using Common.Signal;

using UnityEngine;

namespace Game {
    public class UtilitiesCashflow {
        private static readonly IntGameVariable DAYS_PER_YEAR = new IntGameVariable("DaysPerYear");

        private CashflowEntry utilitiesEntry = new CashflowEntry("Utilities");
        private CashflowEntry waterEntry = new CashflowEntry("Water");
        private CashflowEntry electricityEntry = new CashflowEntry("Electricity");

        public UtilitiesCashflow() {
            utilitiesEntry.AddChild(waterEntry);
            utilitiesEntry.AddChild(electricityEntry);
        }

        public CashflowEntry RootEntry {
            get {
                return utilitiesEntry;
            }
        }

        public void OnObjectAdded(ISignalParameters parameters) {
            ObjectData objectData = parameters.GetParameter("ObjectData") as ObjectData;
            TileItemStaticData tileData = objectData.TileData;

            if (tileData.WaterCost > 0) {
                // Integer division means a WaterCost of 1000 over 365 days adds 2, and removal
                // subtracts the same 2, so adding and then removing one object leaves the row
                // unchanged.
                waterEntry.SetExpense(waterEntry.Expense + tileData.WaterCost / DAYS_PER_YEAR.Value);
                GameSignals.CASHFLOW_CHANGED.Dispatch();
            }

            if (tileData.ElectricityCost > 0) {
                electricityEntry.SetExpense(electricityEntry.Expense + tileData.ElectricityCost / DAYS_PER_YEAR.Value);
                GameSignals.CASHFLOW_CHANGED.Dispatch();
            }
        }

        public void OnObjectRemoved(ISignalParameters parameters) {
            ObjectData objectData = parameters.GetParameter("ObjectData") as ObjectData;
            TileItemStaticData tileData = objectData.TileData;

            if (tileData.WaterCost > 0) {
                waterEntry.SetExpense(waterEntry.Expense - tileData.WaterCost / DAYS_PER_YEAR.Value);
                GameSignals.CASHFLOW_CHANGED.Dispatch();
            }

            if (tileData.ElectricityCost > 0) {
                electricityEntry.SetExpense(electricityEntry.Expense - tileData.ElectricityCost / DAYS_PER_YEAR.Value);
                GameSignals.CASHFLOW_CHANGED.Dispatch();
            }
        }
    }
}
