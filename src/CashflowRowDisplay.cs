/*
 * Shows one cashflow entry as a table row with an indented name, total income and total expense.
 * Init binds the entry and its parent entry's row. UpdateDisplay hides rows with nothing positive
 * and otherwise shows a row only when it has no parent row or the parent's toggle is on.
 */
using Common;
using Common.Signal;

using System.Text;

using UnityEngine;
using UnityEngine.UI;

namespace Game {

    class CashflowRowDisplay : AcademiaComponent {
        private const string TAB = "    ";

        [SerializeField]
        private Text rowLabel;
        [SerializeField]
        private Text incomeLabel;
        [SerializeField]
        private Text expenseLabel;

        [SerializeField]
        private Toggle toggle;

        private CashflowEntry entry;
        private CashflowRowDisplay parentDisplay;

        private StringBuilder builder = new StringBuilder();

        private void Awake() {
            Assertion.AssertNotNull(rowLabel);
            Assertion.AssertNotNull(incomeLabel);
            Assertion.AssertNotNull(expenseLabel);
            Assertion.AssertNotNull(toggle);
        }

        public void Init(CashflowEntry entry, CashflowRowDisplay parentDisplay) {
            this.entry = entry;
            this.parentDisplay = parentDisplay;

            // Only entries at depth 1 that have children get a usable toggle.
            toggle.interactable = entry.Depth == 1 && entry.ChildCount > 0;

            UpdateLabel();
        }

        public void UpdateDisplay() {
            // Rows with neither positive total income nor positive total expense are hidden and
            // skip the label refresh.
            if (entry.TotalIncome <= 0 && entry.TotalExpense <= 0) {
                gameObject.Deactivate();
                return;
            }

            UpdateLabel();
            IncomeChanged(entry.TotalIncome);
            ExpenseChanged(entry.TotalExpense);
            
            // A row without a parent row is always shown. A child row is activated only while its
            // parent's toggle is on; otherwise it keeps whatever state the toggle signals left it
            // in.
            if (parentDisplay == null) {
                gameObject.Activate();

            } else if (parentDisplay.ToggleValue) {
                gameObject.Activate();
                
            }
        }

        private void UpdateLabel() {
            // Indents by one four-space TAB per level below depth 1, so depth 3 gives two tabs.
            // The reused builder is cleared first so earlier labels do not accumulate.
            int depth = entry.Depth - 1;
            builder.Remove(0, builder.Length);
            for (int i = 0; i < depth; ++i) {
                builder.Append(TAB);
            }

            builder.Append(entry.LocalizedDescription);

            rowLabel.text = builder.ToString();
            SetLabelStyle(rowLabel);
        }

        private void IncomeChanged(int income) {
            if (entry.TotalIncome == 0) {
                incomeLabel.gameObject.Deactivate();
                return;
            }

            incomeLabel.gameObject.Activate();
            incomeLabel.text = entry.TotalIncome.AsCommaSeparated();
            SetLabelStyle(incomeLabel);
        }

        private void ExpenseChanged(int expense) {
            if (entry.TotalExpense == 0) {
                expenseLabel.gameObject.Deactivate();
                return;
            }
            
            expenseLabel.gameObject.Activate();
            expenseLabel.text = entry.TotalExpense.AsCommaSeparated();
            SetLabelStyle(expenseLabel);
        }

        /// <summary>
        /// Entries at depth 1 or less are bold; deeper rows use the normal style.
        /// </summary>
        private void SetLabelStyle(Text label) {
            if (entry.Depth >= 2) {
                label.fontStyle = FontStyle.Normal;
            } else {
                label.fontStyle = FontStyle.Bold;
            }
        }

        public bool ToggleValue {
            get {
                return toggle.isOn;
            }

            // The setter stores nothing. It only asks the panel to show or hide this entry's
            // direct children, while the getter reads the toggle's own state.
            set {
                Signal signal = value ? GameSignals.ACTIVATE_CHILD_CASHFLOW_ENTRIES : GameSignals.DEACTIVATE_CHILD_CASHFLOW_ENTRIES;
                signal.ClearParameters();
                signal.AddParameter("CashFlowEntryParent", entry);
                signal.Dispatch();
            }
        }

        public CashflowEntry Entry {
            get {
                return entry;
            }
        }

        internal CashflowRowDisplay ParentDisplay {
            get {
                return parentDisplay;
            }

            set {
                parentDisplay = value;
            }
        }
    }
}
