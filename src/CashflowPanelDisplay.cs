/*
 * Builds and refreshes the cashflow panel's table from the manager's entry tree. Start walks the
 * tree depth-first and requests one pooled row per entry, handing each row the row of its parent
 * entry. It then moves the separator to the end and appends a row for the root itself as the
 * total. After that the row list stays fixed. Refreshes happen when the panel opens, or one frame
 * after CASHFLOW_CHANGED while the panel is visible, and the toggle signals show or hide a
 * parent's child rows.
 */
using Common;
using Common.Query;
using Common.Signal;
using Common.Utils;

using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

namespace Game {

    class CashflowPanelDisplay : SignalHandlerAcademiaComponent {
        private const string ROW_DISPLAY_PREFAB = "CashflowRowDisplay";
        private const int STUDENT_COST = 1000;

        [SerializeField]
        private CashflowManager cashflowManager;
        [SerializeField]
        private PrefabManager pool;

        [SerializeField]
        private GameObject rootView;
        [SerializeField]
        private RectTransform rowsParent;
        [SerializeField]
        private RectTransform totalSeparator;
        [SerializeField]
        private ColoredLabel totalCashflowLabel;

        /// <summary>
        /// Holds every row in creation order with the total row last; the redraw and the toggle
        /// handlers scan it as a flat list.
        /// </summary>
        private SimpleList<CashflowRowDisplay> rows = new SimpleList<CashflowRowDisplay>();
        private CashflowRowDisplay totalRowDisplay;

        protected override void Awake() {
            base.Awake();

            Assertion.AssertNotNull(cashflowManager);
            Assertion.AssertNotNull(pool);
            Assertion.AssertNotNull(rootView);
            Assertion.AssertNotNull(rowsParent);
            Assertion.AssertNotNull(totalSeparator);
            Assertion.AssertNotNull(totalCashflowLabel);

            AddSignalListener(GameSignals.OPEN_CASHFLOW_PANEL, UpdateDisplay);
            AddSignalListener(GameSignals.CASHFLOW_CHANGED, UpdateDisplayLater);

            AddSignalListener(GameSignals.ACTIVATE_CHILD_CASHFLOW_ENTRIES, ActivateChildCashflowEntries);
            AddSignalListener(GameSignals.DEACTIVATE_CHILD_CASHFLOW_ENTRIES, DeactivateChildCashflowEntries);
        }

        /// <summary>
        /// Runs in Start rather than Awake so that, for objects loaded with the scene, the
        /// manager's Awake has already built the entry tree.
        /// </summary>
        private void Start() {
            PrepareDisplay();
        }

        private void PrepareDisplay() {
            CashflowEntry rootEntry = cashflowManager.RootEntry;

            AddRowDisplayItems(rootEntry, null);
            totalSeparator.transform.SetAsLastSibling();
            totalRowDisplay = CreateRowDisplay(rootEntry, null);
        }

        /// <summary>
        /// Pre-order recursion creates each child's row before its own children's rows. Because
        /// SetParent appends each row, the rows follow tree order: StudentSubsidy, its four year
        /// levels, StaffWages and its staff types, and so on.
        /// </summary>
        private void AddRowDisplayItems(CashflowEntry entry, CashflowRowDisplay parentRow) {
            for (int i = 0; i < entry.ChildCount; ++i) {
                CashflowEntry child = entry.GetChildAt(i);
                CashflowRowDisplay display = CreateRowDisplay(child, parentRow);
                AddRowDisplayItems(child, display);
            }
        }

        private CashflowRowDisplay CreateRowDisplay(CashflowEntry entry, CashflowRowDisplay parentRow) {
            GameObject go = pool.Request(ROW_DISPLAY_PREFAB);
            go.transform.SetParent(rowsParent);
            go.transform.localScale = VectorUtils.ONE;

            CashflowRowDisplay display = go.GetComponent<CashflowRowDisplay>();
            Assertion.AssertNotNull(display);
            display.Init(entry, parentRow);

            rows.Add(display);
            return display;
        }

        private void UpdateDisplay(ISignalParameters parameters) {
            UpdateDisplay();
        }

        private void UpdateDisplayLater(ISignalParameters parameters) {
            StartCoroutine(UpdateDisplayLater());
        }

        /// <summary>
        /// Waits one frame, then redraws only if the panel is visible; a hidden panel is redrawn by
        /// OPEN_CASHFLOW_PANEL when it is shown.
        /// </summary>
        private IEnumerator UpdateDisplayLater() {
            yield return null;

            if (!rootView.activeInHierarchy) {
                yield break;
            }

            UpdateDisplay();
        }

        private void UpdateDisplay() {
            for (int i = 0; i < rows.Count; ++i) {
                rows[i].UpdateDisplay();
            }

            string day = string.Format("/{0}", LocalizationCenter.GetTranslation("Day").ToLower());

            CashflowEntry entry = cashflowManager.RootEntry;
            // Same net as the manager's daily cashflow, read straight from the root entry, with
            // the translated day word lowercased after a slash as the suffix.
            int dailyCashflow = entry.TotalIncome - entry.TotalExpense;
            totalCashflowLabel.UpdateDisplay(dailyCashflow, day);
        }

        /// <summary>
        /// Matches direct children of the toggled entry by reference and shows only those whose own
        /// income or expense is above zero, so empty children stay hidden.
        /// </summary>
        private void ActivateChildCashflowEntries(ISignalParameters parameters) {
            CashflowEntry mainEntry = parameters.GetParameter("CashFlowEntryParent") as CashflowEntry;

            for (int i = 0; i < rows.Count; ++i) {
                CashflowEntry entry = rows[i].Entry;

                if (entry.Parent == mainEntry) {
                    if (entry.Income > 0 || entry.Expense > 0) {
                        rows[i].gameObject.Activate();
                    }
                }
            }
        }

        /// <summary>
        /// Hides every direct child row of the entry, whatever its values.
        /// </summary>
        private void DeactivateChildCashflowEntries(ISignalParameters parameters) {
            CashflowEntry mainEntry = parameters.GetParameter("CashFlowEntryParent") as CashflowEntry;

            for (int i = 0; i < rows.Count; ++i) {
                CashflowEntry entry = rows[i].Entry;

                if (entry.Parent == mainEntry) {
                    rows[i].gameObject.Deactivate();
                }
            }
        }
    }
}
