/*
 * Base for the save-file list panels. It scans save files through a SaveFilesManager, turns each
 * one into a pooled PersistenceItemRow under itemRoot, and keeps those rows filtered, sorted and
 * selectable. Each row lives in two collections at once: a dictionary keyed by display name for
 * lookup, and a list whose order drives the on-screen child order. Selection arrives as the
 * SELECT_SAVE_SLOT signal and is stored as a name. Deletion goes through a confirmation modal that
 * calls back into this class. RepopulateItems is the full refresh: rescan disk, rebuild rows, then
 * sort.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common.Signal;
using Common;
using UnityEngine;
using UnityEngine.UI;
using Common.Fsm;
using UnityEngine.Assertions;

namespace Game {
    internal abstract class FilesPanelHandler : AcademiaComponent {
        [SerializeField]
        private PrefabManager pool;
        [SerializeField]
        private InputField filterText;
        [SerializeField]
        private Transform itemRoot;
        [SerializeField]
        private ScrollRect scrollRect;
        [SerializeField]
        private ToggleGroup toggleGroup;
        [SerializeField]
        private Scrollbar scrollbar;

        /// <summary>
        /// Display name of the selected save (without .xml), or null when nothing is selected;
        /// loading and deleting both read it.
        /// </summary>
        [SerializeField]
        private string selectedFile;

        /// <summary>
        /// Holds exactly the rows that are in rowEntriesList, which keeps the same rows in sorted
        /// order; every add and remove touches both.
        /// </summary>
        private Dictionary<string, PersistenceItemRow> rowEntries = new Dictionary<string, PersistenceItemRow>();
        private List<PersistenceItemRow> rowEntriesList = new List<PersistenceItemRow>();

        private SaveFilesManager saveFiles = new SaveFilesManager();

        private bool sortByNameAscending = true;

        private const float ITEM_ROW_HEIGHT = 36f;
        /// <summary>
        /// Both direction flags are flipped before sorting, so with these starting values the first
        /// name toggle sorts descending and the first date toggle sorts ascending. Until any toggle
        /// is used, rows are sorted by date descending, newest first.
        /// </summary>
        private bool sortByDateAscending;
        private bool sortByFilename;

        /// <summary>
        /// Subclasses override this and must call base so the selection listener is added;
        /// OnDestroy removes the same listener.
        /// </summary>
        protected virtual void Awake() {
            Assertion.AssertNotNull(pool);
            GameSignals.SELECT_SAVE_SLOT.AddListener(OnSelectSaveSlot);
        }

        protected virtual void OnDestroy() {
            GameSignals.SELECT_SAVE_SLOT.RemoveListener(OnSelectSaveSlot);
        }

        private void Start() {
            RepopulateItems();
            ApplySorting();
        }

        protected InputField FilterText {
            get {
                return filterText;
            }
        }

        protected string SelectedFile {
            get {
                return selectedFile;
            }
        }

        protected SaveFilesManager SaveFiles {
            get {
                return saveFiles;
            }
        }

        /// <summary>
        /// Order matters: the manager must be rescanned before rows are rebuilt from its Files, and
        /// sorting comes last so the new rows take their place.
        /// </summary>
        protected void RepopulateItems() {
            saveFiles.Repopulate();
            RepopulateEntries();
            ApplySorting();
        }

        private void RepopulateEntries() {
            // Rows go back to the pool before both collections are cleared; clearing first would
            // lose the references needed to recycle them.
            foreach (var kvp in rowEntries) {
                kvp.Value.Recycle();
            }
            rowEntries.Clear();
            rowEntriesList.Clear();
            IEnumerable<FileInfo> files = saveFiles.Files;
            foreach (FileInfo file in files) {
                AddSlot(file);
            }
        }

        protected void AddSlot(string filename) {
            AddSlot(saveFiles.GetFile(filename));
        }

        /// <summary>
        /// The key is the name without .xml, e.g. "slot1.xml" becomes "slot1", and a second file
        /// with the same display name is ignored. The new row is appended at the end of the list
        /// without re-sorting.
        /// </summary>
        protected void AddSlot(FileInfo file) {
            string rowName = SaveFilesManager.ResolveDisplayName(file.Name);
            if (rowEntries.ContainsKey(rowName)) {
                return;
            }

            GameObject go = pool.Request("PersistenceItemRow");
            PersistenceItemRow row = go.GetComponent<PersistenceItemRow>();
            // SetParent keeps world scale by default, which can change localScale, so it is reset
            // to one after reparenting.
            row.transform.SetParent(this.itemRoot);
            row.transform.localScale = Vector3.one;
            row.Init(rowName, file.LastWriteTime, toggleGroup);
            this.rowEntries[rowName] = row;
            rowEntriesList.Add(row);
        }
        
        /// <summary>
        /// Matching is a case-insensitive substring test on the display name, e.g. filter "SL"
        /// shows "slot1". An empty or null filter shows all rows and returns before the scrollbar
        /// is touched.
        /// </summary>
        public void FilterFiles(string filterText) {
            if (string.IsNullOrEmpty(filterText)) {
                foreach (var kvp in rowEntries) {
                    kvp.Value.gameObject.Activate();
                }
                return;
            }

            foreach (var kvp in rowEntries) {
                kvp.Value.gameObject.SetActive(kvp.Value.FileName.ToLower().Contains(filterText.ToLower()));
            }

            // The scrollbar is optional; when it is set, a non-empty filter moves its value to 1,
            // one end of its 0 to 1 range.
            if (scrollbar != null) {
                scrollbar.value = 1f;
            }
        }

        private void OnProcessSave(ISignalParameters parameters) {
            string saveFileName = parameters.GetParameter("Name") as string;
            Assertion.AssertNotEmpty(saveFileName);
            AddSlot(saveFileName);
        }

        /// <summary>
        /// A Name parameter that is not a string becomes null through the as cast, which clears the
        /// selection.
        /// </summary>
        protected virtual void OnSelectSaveSlot(ISignalParameters parameters) {
            string fileName = parameters.GetParameter("Name") as string;
            selectedFile = fileName;
        }

        protected void ClearSelectedFile() {
            selectedFile = null;
        }

        /// <summary>
        /// Does nothing without a selection. The deletion itself happens only when the modal
        /// invokes the Action parameter.
        /// </summary>
        public void AskDeleteSelectedFile() {
            if (string.IsNullOrEmpty(selectedFile)) {
                return;
            }
            Signal modalSignal = GameSignals.OPEN_CONFIRMATION_MODAL;
            // The signal object is shared, so parameters left over from an earlier dispatch are
            // cleared before new ones are added.
            modalSignal.ClearParameters();
            modalSignal.AddParameter("Action", (Action)DeleteSeletectedFile);
            modalSignal.AddParameter("HeaderText", LocalizationCenter.GetTranslation("DeleteSaveFile"));
            string confirmDelete = LocalizationCenter.GetTranslation("ConfirmDelete");
            string confirmDeleteMessage = confirmDelete.FormatWith(this.selectedFile);
            modalSignal.AddParameter("BodyText", confirmDeleteMessage);
            modalSignal.Dispatch();
        }

        /// <summary>
        /// Deletes the file on disk through the manager, then removes the row from both collections
        /// and recycles it. A null lookup means there is no row for that name, but the disk step
        /// still runs. The selection is cleared at the end, so later load or delete calls do
        /// nothing until a new row is selected.
        /// </summary>
        private void DeleteSeletectedFile() {
            this.saveFiles.Delete(this.selectedFile);
            PersistenceItemRow row = this.rowEntries.Find(selectedFile);
            if (row != null) {
                rowEntriesList.Remove(row);
                row.Recycle();
                this.rowEntries.Remove(selectedFile);
            }
            ClearSelectedFile();
        }

        protected bool ContainsFile(string filename) {
            return saveFiles.Contains(filename);
        }

        /// <summary>
        /// Sorts by whichever key was toggled last, then reorders the transforms to match.
        /// </summary>
        private void ApplySorting() {
            if (sortByFilename) {
                rowEntriesList.Sort(SortByNameComparison);
            } else {
                rowEntriesList.Sort(SortByDateComparison);
            }
            RearrangeEntries();
        }

        public void ToggleSortByFilename() {
            sortByNameAscending = !sortByNameAscending;
            sortByFilename = true;
            ApplySorting();
        }

        /// <summary>
        /// string.CompareTo gives a culture-aware order and the multiplier reverses it; e.g. "a"
        /// against "b" gives -1 when ascending and 1 when descending.
        /// </summary>
        private int SortByNameComparison(PersistenceItemRow a, PersistenceItemRow b) {
            int multiplier = sortByNameAscending ? 1 : -1;
            return a.FileName.CompareTo(b.FileName) * multiplier;
        }

        public void ToggleSortByDate() {
            sortByDateAscending = !sortByDateAscending;
            sortByFilename = false;
            ApplySorting();
        }

        private int SortByDateComparison(PersistenceItemRow a, PersistenceItemRow b) {
            int multiplier = sortByDateAscending ? 1 : -1;
            return a.ModifiedDate.CompareTo(b.ModifiedDate) * multiplier;
        }

        /// <summary>
        /// Moving each row to the last sibling in list order leaves itemRoot's children in sorted
        /// order. For example, the list [c, a, b] ends as children c, a, b, placed after any
        /// children that are not rows.
        /// </summary>
        private void RearrangeEntries() {
            for (int i = 0; i < rowEntriesList.Count; ++i) {
                rowEntriesList[i].SetAsLastSibling();
            }
        }
    }
}
