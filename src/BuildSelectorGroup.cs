/*
 * Creates one BuildSelector for each entry that BuildSelectorMapping returns for the configured
 * category, then shows them a page at a time. The grid's constraintCount sets the page size. The
 * first RETAINED_SELECTORS selectors stay visible on every page; the others are hidden except the
 * current page's slice or, with tabs, those tagged with the current tab. Start parses the data and
 * adds tabs before the first display. REFRESH_OBJECTS_PANEL switches the tab and returns to page
 * zero, SPRITES_PACKED fills every sprite, and the unselect signal turns every toggle off. Every
 * ten seconds a coroutine relabels tabs whose label is still empty or "Any".
 */
using Common;
using Common.Signal;
using Common.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

namespace Game {

    // Instantiates BuildSelector objects into a group of pages and tabs in the BuildPanel.
    class BuildSelectorGroup : AcademiaComponent {

        [SerializeField]
        private BuildSelector buildSelectorPrefab;

        [SerializeField]
        private BuildSelector negativeBuildSelectorPrefab;

        [SerializeField]
        private Transform rootView;

        [SerializeField]
        private GridLayoutGroup gridLayoutGroup;

        [SerializeField]
        private ToggleGroup toggleGroup;

        [SerializeField]
        private string category;

        [SerializeField]
        private string unselectSignalName;

        private Signal unselectSignal;

        private const string NEGATIVE = "Negative";
        /// <summary>
        /// Number of leading selectors that stay visible on every page, outside the paging.
        /// </summary>
        private const int RETAINED_SELECTORS = 1;

        private SimpleList<BuildSelector> selectors = new SimpleList<BuildSelector>();
        private SimpleList<TabSelector> tabSelectors = new SimpleList<TabSelector>();

        /// <summary>
        /// Zero-based page index. PreviousPage stops at zero and NextPage stops at its computed
        /// limit.
        /// </summary>
        private int currentPage;

        [SerializeField]
        private bool hasTabs;

        [SerializeField]
        private RectTransform tabsRoot;

        [SerializeField]
        private ToggleGroup tabsToggleGroup;

        [SerializeField]
        private TabSelector tabSelectorPrefab;

        /// <summary>
        /// An empty name or "All" means no tag filter is applied.
        /// </summary>
        private string tabName = string.Empty;
        private List<BuildSelector> currentObjects = new List<BuildSelector>();

        #region Unity functions
        private void Awake() {
            Assertion.AssertNotNull(buildSelectorPrefab);
            Assertion.AssertNotNull(negativeBuildSelectorPrefab);
            Assertion.AssertNotEmpty(unselectSignalName);

            // First runs after ten seconds and then every ten seconds.
            InvokeRepeating("CheckTabLabels", 10, 10);

            unselectSignal = GameSignals.GetSignal(unselectSignalName);
            unselectSignal.AddListener(UnselectAll);

            GameSignals.SPRITES_PACKED.AddListener(InitSprites);
        }

        private void Start() {
            Parse();
            
            if(hasTabs) {
                AddTabs();

                GameSignals.REFRESH_OBJECTS_PANEL.AddListener(OnRefreshObjectsPanel);

                UpdateDisplay(tabName);
            } else {
                UpdateDisplay();
            }
        }

        

        private void OnDestroy() {
            GameSignals.SPRITES_PACKED.RemoveListener(InitSprites);

            unselectSignal.RemoveListener(UnselectAll);

            if(hasTabs) {
                GameSignals.REFRESH_OBJECTS_PANEL.RemoveListener(OnRefreshObjectsPanel);
            }
        }


        #endregion

        #region Signal Listeners
        private void UnselectAll(ISignalParameters parameters) {
            toggleGroup.SetAllTogglesOff();
        }
        #endregion

        private BuildSelector InstantiateBuildSelector(BuildSelectorObject selectorData) {
            // Entries whose Type is "Negative" use the alternate prefab; every other entry uses
            // the default one.
            if (selectorData.Type == NEGATIVE) {
                return Instantiate(negativeBuildSelectorPrefab, rootView);
            } 

            return Instantiate(buildSelectorPrefab, rootView);
        }

        private void Parse() {
            SimpleList<BuildSelectorObject> builderData = BuildSelectorMapping.GetBuildSelectors(category);
            selectors.Clear();

            // Keeps the mapping's order, so the first entries become the retained selectors.
            for (int i = 0; i < builderData.Count; ++i) {

                var selectorData = builderData[i];

                BuildSelector selector = InstantiateBuildSelector(selectorData);
                // Names each GameObject after the entry id, so id Desk gives "Desk.BuildSelector".
                // BuildSelectorHotkeyManager finds buttons by GameObject name.
                selector.name = selectorData.Id + ".BuildSelector";

                selector.Init(builderData[i], toggleGroup);
                selectors.Add(selector);
            }
        }

        #region Signal Listeners
        private void InitSprites(ISignalParameters parameters) {
            for(int i = 0; i < selectors.Count; ++i) {
                selectors[i].InitSprite();
            }
        }
        #endregion

        private void UpdateDisplay() {
            // With constraintCount 6 and one retained selector, a page holds 5. Page 0 shows
            // indices 1 to 5 and page 1 shows 6 to 10, with index 0 always shown.
            int maxSelectorsPerPage = gridLayoutGroup.constraintCount - RETAINED_SELECTORS;
            int startIndex = RETAINED_SELECTORS + (currentPage * maxSelectorsPerPage);

            for (int i = RETAINED_SELECTORS; i < selectors.Count; ++i) {
                selectors[i].gameObject.SetActive(false);
            }

            // Assumes at least RETAINED_SELECTORS selectors exist.
            for (int i = 0; i < RETAINED_SELECTORS; ++i) {
                selectors[i].gameObject.SetActive(true);
            }

            for (int i = startIndex; i < startIndex + maxSelectorsPerPage; ++i) {
                // Stops early on a last page that is only partly filled.
                if(i >= selectors.Count) {
                    return;
                }

                selectors[i].gameObject.SetActive(true);
            }

        }

        private void UpdateDisplay(string tabName) {

            // An empty tab name or "All" falls back to plain paging.
            if(tabName.Equals(string.Empty) || tabName.Equals("All")) {
                UpdateDisplay();
                return;
            }

            int maxSelectorsPerPage = gridLayoutGroup.constraintCount - RETAINED_SELECTORS;
            int startIndex = RETAINED_SELECTORS + (currentPage * maxSelectorsPerPage);

            for (int i = RETAINED_SELECTORS; i < selectors.Count; ++i) {
                selectors[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < RETAINED_SELECTORS; ++i) {
                selectors[i].gameObject.SetActive(true);
            }

            FilterObjects(tabName);
            
            // Every selector tagged with the tab is shown, in addition to the retained ones.
            foreach (var item in currentObjects) {
                item.gameObject.SetActive(true);
            }
        }

        private void FilterObjects(string tabName) {
            currentObjects.Clear();
            currentObjects.TrimExcess();

            foreach (var selectorData in selectors) {
                // A selector whose tags hold the tab name twice is added twice.
                foreach (var tag in selectorData.BuildSelectorObject.Tags) {
                    if (tag.Equals(tabName)) {
                        currentObjects.Add(selectorData);
                    }
                }
            }
        }

        public void PreviousPage() {
            if (currentPage <= 0) {
                return;
            }

            --currentPage;
            
            if(hasTabs) {
                UpdateDisplay(tabName);
            } else {
                UpdateDisplay();
            }
        }

        public void NextPage() {
            int maxPages = 1;

            if (hasTabs && tabName != string.Empty && tabName != "All") {
                // With a tag filter, the limit is the tagged count divided by the full
                // constraintCount, rounded down. For example, 12 tagged entries at 6 give 2.
                maxPages = Mathf.FloorToInt((float)BuildSelectorMapping.GetTabSelectorCountByTag(tabName, category) / (float)gridLayoutGroup.constraintCount);
            } else {
                // For example, 13 selectors with constraintCount 6 give floor(12/5) = 2, so pages
                // 0 to 2 are reachable and page 2 shows indices 11 and 12.
                maxPages = Mathf.FloorToInt((float)(selectors.Count - RETAINED_SELECTORS) / (float)(gridLayoutGroup.constraintCount - RETAINED_SELECTORS));
            }

            // The check runs before the increment, so currentPage can reach maxPages itself.
            if (currentPage >= maxPages) {
                return;
            }

            ++currentPage;

            if (hasTabs) {
                UpdateDisplay(tabName);
            } else {
                UpdateDisplay();
            }
        }

        private void AddTabs() {
            if(!hasTabs) { return; }

            // The tab list is read without the category, so every tabbed group gets the same tabs.
            List<string> tabs = BuildSelectorMapping.GetTabSelectors();

            foreach(var item in tabs) {
                TabSelector tabSelector = Instantiate(tabSelectorPrefab, tabsRoot);
                tabSelector.Init(item, tabsToggleGroup);

                tabSelectors.Add(tabSelector);
            }

        }

        private void CheckTabLabels() {
            // Coroutines cannot start on an inactive object, so an inactive group skips this
            // round.
            if (gameObject.activeInHierarchy) {
                StartCoroutine(CheckEachTabLabels());
            }
        }

        IEnumerator CheckEachTabLabels() {
            for (int i = 0; i < tabSelectors.Count; ++i) {
                TabSelector tabSelector = tabSelectors[i];
                if (!string.IsNullOrEmpty(tabSelector.TabName)) {
                    if (string.IsNullOrEmpty(tabSelector.TabLabelText) || tabSelector.TabLabelText == "Any") {
                        tabSelector.UpdateLabel();
                    }
                }

                // Yields after each tab, which spreads the checks to one tab per frame.
                yield return null;
            }
        }

        #region Signal Listeners
        private void OnRefreshObjectsPanel(ISignalParameters parameters) {
            string name = parameters.GetParameter("Name").ToString();

            tabName = name;
            // Switching tabs always starts again from the first page.
            currentPage = 0;

            UpdateDisplay(tabName);
        }
        #endregion
    }
}
