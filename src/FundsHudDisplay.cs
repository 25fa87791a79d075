/*
 * Shows the school's funds and a stack of change entries in the HUD, driven by signal handlers
 * registered through the required SignalIntegrityHandler. Prepare reads sandbox mode after a load
 * or a new game and refreshes the label. FUNDS_CHANGED refreshes the label by querying "GetFunds".
 * USE_FUNDS, ADD_FUNDS and SHOW_FUNDS_TEXT each pull a pooled entry and initialise it.
 */
using UnityEngine;
using UnityEngine.UI;

using Common;
using Common.Query;
using Common.Signal;

namespace Game
{
    [RequireComponent(typeof(SignalIntegrityHandler))]
    internal class FundsHudDisplay : AcademiaComponent
    {
        [SerializeField] private Text fundsLabel = null;
        [SerializeField] private RectTransform entriesRect = null;
        [SerializeField] private PrefabManager pool = null;

        private SignalIntegrityHandler signalIntegrity; 

        /// <summary>
        /// Cached from the "IsSandboxMode" query in Prepare; until Prepare runs it is false and
        /// real funds are shown.
        /// </summary>
        private bool sandboxMode;

        private const string FUNDS_DISPLAY_PREFAB = "FundDisplayEntry";
    
        private void Awake()
        {
            Assertion.AssertNotNull(fundsLabel);
            Assertion.AssertNotNull(entriesRect);
            Assertion.AssertNotNull(pool);
        
            signalIntegrity = GetComponent<SignalIntegrityHandler>();
            signalIntegrity.Add(GameSignals.FUNDS_CHANGED, OnFundsChanged);
            signalIntegrity.Add(GameSignals.USE_FUNDS, OnUseFunds);
            signalIntegrity.Add(GameSignals.ADD_FUNDS, OnAddFunds);
            signalIntegrity.Add(GameSignals.DESERIALIZATION_DONE, Prepare);
            signalIntegrity.Add(GameSignals.NEW_GAME_LOADED, Prepare);
            signalIntegrity.Add(GameSignals.SHOW_FUNDS_TEXT, ShowFundsText);
        }
    
        private void UpdateDisplay()
        {
            if (sandboxMode)
            {
                // Sandbox mode shows an infinity sign and skips the funds query.
                fundsLabel.text = "∞";
                return;
            }
        
            int funds = QuerySystem.Query<int>("GetFunds");
            fundsLabel.text = funds.AsCommaSeparated();
        }
    
        private void OnFundsChanged(ISignalParameters parameters)
        {
            UpdateDisplay();
        }
    
        private void OnUseFunds(ISignalParameters parameters)
        {
            // The amount is negated so the entry shows it as a loss; for example, a Value of 200
            // becomes -200.
            int value = (int) parameters.GetParameter("Value");
            string item = parameters.GetParameter("Item") as string;
            AddFundsEntry(-value, item);
        }
    
        private void OnAddFunds(ISignalParameters parameters)
        {
            int value = (int) parameters.GetParameter("Value");
            string item = parameters.GetParameter("Item") as string;
            AddFundsEntry(value, item);
        }
    
        private void Prepare(ISignalParameters parameters)
        {
            sandboxMode = QuerySystem.Query<bool>("IsSandboxMode");
            UpdateDisplay();
        }
    
        private void AddFundsEntry(int value, string item)
        {
            FundDisplayEntry entry = CreateNewEntry();
            entry.Init(value, item);
        }

        private void ShowFundsText(ISignalParameters parameters)
        {
            string text = parameters.GetParameter("Text") as string;
            // Free-form text entries carry their own sign flag instead of a number.
            bool isPositive = (bool) parameters.GetParameter("Positive");

            FundDisplayEntry entry = CreateNewEntry();
            entry.Init(text, isPositive);
        }

        private FundDisplayEntry CreateNewEntry()
        {
            GameObject entryObject = pool.Request(FUNDS_DISPLAY_PREFAB);
            // Reparents with worldPositionStays false and resets the scale to one, so the entry
            // takes its layout from entriesRect.
            entryObject.transform.SetParent(entriesRect.transform, false);
            entryObject.transform.localScale = VectorUtils.ONE;
            // Index 1 places the newest entry second among entriesRect's children, directly after
            // the first child.
            entryObject.transform.SetSiblingIndex(1);
            
            return entryObject.GetComponent<FundDisplayEntry>();
        }
    
    }
}
