using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using Common;
using Common.Query;
using Common.Signal;
using Common.Utils;
using Common.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Owns one runtime GrantInstance per configured grant and routes apply, cancel, completion and
    /// save/load through signals. At most one grant is applied at a time, held in
    /// currentAppliedGrant.
    /// </summary>
    public class GrantsHandler : SignalHandlerAcademiaComponent
    {
        #region Inspector

        /// <summary>
        /// List of grants that can be applied in this level.
        /// </summary>
        [SerializeField]
        private GrantsData grantsData;

        /// <summary>
        /// Listing of grants available to be used.
        /// </summary>
        [SerializeField]
        private GrantsListDisplay availableDisplay;

        /// <summary>
        /// Listing of grants waiting to be unlocked.
        /// </summary>
        [SerializeField]
        private GrantsListDisplay lockedDisplay;

        /// <summary>
        /// Listing of grants that have been completed.
        /// </summary>
        [SerializeField]
        private GrantsListDisplay completedDisplay;

        #endregion

        /// <summary>
        /// Id of the grant to apply in the first day.
        /// </summary>
        private static readonly StringGameVariable FIRST_GRANT_ID =
            new StringGameVariable("FirstGrantId");

        /// <summary>
        /// Serializer for grants.
        /// </summary>
        private static readonly InstanceWriter GRANT_WRITER = new InstanceWriter(typeof(GrantInstance));

        /// <summary>
        /// Loader for grants.
        /// </summary>
        private static readonly InstanceLoader GRANT_LOADER = new InstanceLoader(typeof(GrantInstance));

        /// <summary>
        /// Maps the Id of the individual grants to their runtime instances.
        /// </summary>
        private Dictionary<string, GrantInstance> instanceMap = new Dictionary<string, GrantInstance>();

        /// <summary>
        /// Grant (if any) currently activated.
        /// </summary>
        private GrantInstance currentAppliedGrant;
        /// <summary>
        /// Index of the requirement checked this frame. Requirements are checked in order, one per
        /// frame, and any unmet one sends the check back to the start.
        /// </summary>
        private int requirementIndex;

        /// <summary>
        /// Plain object rather than a component, so this handler drives its Update each frame.
        /// </summary>
        private GrantTodoHandler todoHandler = new GrantTodoHandler();

        /// <see cref="SignalHandlerAcademiaComponent.Awake()"/>
        protected override void Awake() {
            base.Awake();

            Assertion.AssertNotNull(grantsData);
            Assertion.AssertNotNull(availableDisplay);
            Assertion.AssertNotNull(lockedDisplay);
            Assertion.AssertNotNull(completedDisplay);

            // Create a runtime instance for each grant
            for (int i = 0; i < grantsData.Count; i++) {
                Grant data = grantsData.GetAt(i);
                GrantInstance instance = new GrantInstance();

                instance.GrantId = data.Id;
                instance.GrantData = data;
                // A grant with a parent starts locked and only opens when that parent completes.
                // Loaded state may overwrite this.
                instance.Locked = !string.IsNullOrEmpty(instance.GrantData.ParentGrant);

                // Requirements are built here, before any load, so loading only has to restore
                // flags on an existing instance.
                PrepareRequirements(instance, data);

                // A duplicate grant Id overwrites the earlier instance, so only the last grant
                // with that Id is tracked.
                instanceMap[instance.GrantId] = instance;
            }

            AddSignalListener(GameSignals.OPEN_TODO_PANEL, OnOpen);
            // Displays are rebuilt only after deserialization, because Prepare reads the loaded
            // Completed, Locked and Applied flags.
            AddSignalListener(GameSignals.DESERIALIZATION_DONE, Prepare);
            AddSignalListener(GameSignals.APPLY_GRANT, Apply);
            AddSignalListener(GameSignals.APPLY_FIRST_GRANT, ApplyFirstGrant);
            AddSignalListener(GameSignals.CANCEL_GRANT, Cancel);
            AddSignalListener(GameSignals.CLEAR_ALL, ResetInstances);

            QuerySystem.RegisterResolver("GetGrantInstance", ResolveGrantInstance);
        }

        /// <see cref="GameComponent.OnDestroy"/>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            QuerySystem.RemoveResolver("GetGrantInstance");
        }

        /// <summary>
        /// Checks if the requirement at the given index was met.
        /// </summary>
        private bool IsRequirementMet(int index)
        {
            Assertion.AssertNotNull(currentAppliedGrant);
            GrantRequirement requirement = currentAppliedGrant.GetRequirementAt(index);
            return requirement.IsMet();
        }

        /// <summary>
        /// Completes the given grant, granting the reward.
        /// </summary>
        private void CompleteGrant(GrantInstance grant)
        {
            Signal addFunds = GameSignals.ADD_FUNDS;
            addFunds.ClearParameters();
            addFunds.AddParameter("Value", grant.GrantData.Reward);

            string grantTranslation = LocalizationCenter.GetTranslation("Grants/" + grant.GrantId);
            string completionBonus = LocalizationCenter.GetTranslation("CompletionBonus");

            addFunds.AddParameter("Item", "{0} {1}".FormatWith(grantTranslation, completionBonus));
            addFunds.Dispatch();

            // Completed must be set before UnlockChildGrants runs, since the unlock loop skips
            // completed instances.
            grant.Completed = true;
            grant.Applied = false;

            UnlockChildGrants(grant);

            // The entry is removed before the button refresh, so the completed grant no longer
            // counts as the applied entry.
            availableDisplay.RemoveEntry(grant);
            availableDisplay.UpdateButtonStates();

            completedDisplay.AddEntry(grant);

            NotifyCompleted(grant);
        }

        /// <summary>
        /// Notifies the game systems that a grant has been completed.
        /// </summary>
        private static void NotifyCompleted(GrantInstance grant)
        {
            Signal notifyGrant = GameSignals.GRANT_COMPLETED;
            notifyGrant.ClearParameters();
            notifyGrant.AddParameter("GrantInstance", grant);
            notifyGrant.Dispatch();

            NotificationManager.AddNotification("GrantCompletedNotification", new object[] { grant.GrantData.LocalizedName }, null);
        }

        /// <summary>
        /// Unlocks all child grants of the given grant, if required.
        /// </summary>
        private void UnlockChildGrants(GrantInstance completedGrant)
        {
            Assertion.AssertNotNull(completedDisplay);

            foreach (KeyValuePair<string, GrantInstance> entry in instanceMap)
            {
                GrantInstance instance = entry.Value;

                // Only locked, not yet completed grants can be unlocked. Each child names a single
                // parent, so one completion can unlock several children.
                if (!instance.Locked || instance.Completed)
                {
                    continue;
                }

                if (instance.Locked &&
                    completedGrant.GrantId == instance.GrantData.ParentGrant)
                {
                    instance.Locked = false;
                    lockedDisplay.RemoveEntry(instance);
                    availableDisplay.AddEntry(instance);
                }
            }
        }

        private void Update()
        {
            UpdateRequirements();

            todoHandler.Update();
        }

        /// <summary>
        /// Updates all requirements of the currently applied grant, if any.
        /// </summary>
        private void UpdateRequirements()
        {
            // Nothing to check if a grant isn't being tracked
            if (currentAppliedGrant == null)
            {
                return;
            }

            // An applied grant with no requirements would index out of range in IsRequirementMet.
            Assertion.Assert(currentAppliedGrant.RequirementCount > 0);

            // Completion needs every requirement met on consecutive frames. For example, with 3
            // requirements, indices 0, 1 and 2 must pass on three frames in a row, and a miss at 2
            // restarts at 0.
            if (IsRequirementMet(requirementIndex))
            {
                // Completed the grant, if that's the last requirement
                if (requirementIndex == currentAppliedGrant.RequirementCount - 1)
                {
                    CompleteGrant(currentAppliedGrant);

                    currentAppliedGrant = null;
                    todoHandler.Hide();
                }
                else
                {
                    // The modulo never wraps here, because the last index is handled by the branch
                    // above.
                    requirementIndex = (requirementIndex + 1) % currentAppliedGrant.RequirementCount;
                }
            }
            else
            {
                // Any unmet requirement restarts the scan, so earlier requirements cannot be lost
                // while later ones are checked.
                requirementIndex = 0;
            }
        }

        /// <summary>
        /// Builds each requirement by reflection from its configured class name, using its empty
        /// constructor, then injects the configured named values as properties. An unknown class
        /// name fails the assertion.
        /// </summary>
        private void PrepareRequirements(GrantInstance instance, Grant grantData)
        {
            for (int i = 0; i < grantData.Requirements.Count; i += 1) {
                ClassData data = grantData.Requirements[i];
                System.Type reqType = TypeUtils.GetType(data.ClassName);
                Assertion.AssertNotNull(reqType, data.ClassName);

                ConstructorInfo reqCtor = TypeUtils.ResolveEmptyConstructor(reqType);
                GrantRequirement requirement = (GrantRequirement)reqCtor.Invoke(TypeUtils.EMPTY_PARAMETERS);

                NamedValueUtils.InjectNamedProperties(null, data.Variables, reqType, requirement);

                instance.AddRequirement(requirement);
            }
        }

        /// <summary>
        /// Prepares the grants for initial play. Called when data has
        /// been (possibly) loaded.
        /// </summary>
        private void Prepare(ISignalParameters parameters)
        {
            availableDisplay.Clear();
            lockedDisplay.Clear();
            completedDisplay.Clear();

            foreach (KeyValuePair<string, GrantInstance> entry in instanceMap)
            {
                GrantInstance instance = entry.Value;

                if (instance.Completed)
                {
                    completedDisplay.AddEntry(instance);
                }
                else if (instance.Locked)
                {
                    lockedDisplay.AddEntry(instance);
                }
                else
                {
                    availableDisplay.AddEntry(instance);
                }

                if (instance.Applied)
                {
                    // Re-applies a grant that was active at save time without paying the advance
                    // again.
                    Apply(instance, false);
                }
            }

            // Updating after to avoid modifying while iterating
            foreach (KeyValuePair<string, GrantInstance> entry in instanceMap)
            {
                if (entry.Value.Completed)
                {
                    UnlockChildGrants(entry.Value);
                }
            }
            
            availableDisplay.UpdateButtonStates();
        }

        /// <summary>
        /// Called when the information window is opened.
        /// Displays details on the currently applied grant, if any.
        /// </summary>
        private void OnOpen(ISignalParameters parameters)
        {
            if (currentAppliedGrant != null)
            {
                Signal showGrant = GameSignals.SHOW_GRANT_DETAILS;
                showGrant.ClearParameters();
                showGrant.AddParameter("GrantInstance", currentAppliedGrant);
                showGrant.Dispatch();
            }
        }

        /// <summary>
        /// Applies the grant within the parameters.
        /// </summary>
        private void Apply(ISignalParameters parameters)
        {
            // A grant can only be applied while no other grant is active. The UI shows Apply
            // buttons only in that state.
            Assertion.Assert(currentAppliedGrant == null);

            // Must select the grant from an available entry
            GrantInstance grant = parameters.GetParameter("GrantInstance") as GrantInstance;
            Apply(grant, true);
        }

        /// <summary>
        /// Applies the grant whose id is configured as the first grant.
        /// </summary>
        private void ApplyFirstGrant(ISignalParameters parameters)
        {
            Assertion.AssertNotEmpty(FIRST_GRANT_ID.Value);

            GrantInstance grant = instanceMap.Find(FIRST_GRANT_ID.Value);

            Assertion.AssertNotNull(grant);
            Assertion.Assert(!grant.Completed && !grant.Locked);

            Apply(grant, true);
        }

        /// <summary>
        /// Makes the grant the active one and restarts the requirement scan at the first
        /// requirement. giveAdvance is false when restoring from a save, so the advance is paid
        /// only once.
        /// </summary>
        private void Apply(GrantInstance grant, bool giveAdvance)
        {
            currentAppliedGrant = grant;
            grant.Applied = true;

            requirementIndex = 0;

            if (giveAdvance)
            {
                Signal addFunds = GameSignals.ADD_FUNDS;
                addFunds.ClearParameters();
                addFunds.AddParameter("Value", currentAppliedGrant.GrantData.Advance);

                string grantTranslated = LocalizationCenter.GetTranslation("Grants/" + currentAppliedGrant.GrantId);
                string advanceTranslated = LocalizationCenter.GetTranslation("Advance");

                addFunds.AddParameter("Item", "{0} {1}".FormatWith(grantTranslated, advanceTranslated));
                addFunds.Dispatch();
            }

            // The entry must already be in the available list, or the highlight assertion fails.
            availableDisplay.HighlightEntry(grant);
            availableDisplay.UpdateButtonStates();

            todoHandler.Show(currentAppliedGrant);
        }

        /// <summary>
        /// Cancels the currently selected grant, if it's applied.
        /// </summary>
        private void Cancel(ISignalParameters parameters)
        {
            Assertion.AssertNotNull(currentAppliedGrant);

            GrantInstance grant = parameters.GetParameter("GrantInstance") as GrantInstance;

            Assertion.Assert(currentAppliedGrant == grant);

            // Asks for confirmation first
            Signal openConfirmation = GameSignals.OPEN_CONFIRMATION_MODAL;
            openConfirmation.ClearParameters();
            // The penalty is charged only if the player confirms. ProceedToCancel acts on
            // currentAppliedGrant as it is when the player confirms.
            openConfirmation.AddParameter("Action", (System.Action)ProceedToCancel);
            openConfirmation.AddParameter("HeaderText", LocalizationCenter.GetTranslation("CancelGrant"));

            string msg = LocalizationCenter.GetTranslation("ConfirmGrantCancellation");
            string msgComp = msg.FormatWith(grant.GrantData.LocalizedName);
            openConfirmation.AddParameter("BodyText", msgComp);

            openConfirmation.Dispatch();
        }

        /// <summary>
        /// Proceeds to cancel the grant after user confirmation.
        /// </summary>
        private void ProceedToCancel()
        {
            if (currentAppliedGrant == null)
            {
                return;
            }

            // Applied is cleared before the button refresh, so every available entry gets its
            // Apply button back.
            currentAppliedGrant.Applied = false;

            Signal useFunds = GameSignals.USE_FUNDS;
            useFunds.ClearParameters();
            useFunds.AddParameter("Value", currentAppliedGrant.GrantData.Penalty);

            string grantTranslated = LocalizationCenter.GetTranslation("Grants/" + currentAppliedGrant.GrantId);
            string penaltyTranslated = LocalizationCenter.GetTranslation("CancellationPenalty");

            useFunds.AddParameter("Item", "{0} {1}".FormatWith(grantTranslated, penaltyTranslated));
            useFunds.Dispatch();

            availableDisplay.UnhighlightEntry(currentAppliedGrant);
            availableDisplay.UpdateButtonStates();

            todoHandler.Hide();

            // Cleared last, because the steps above still read the grant being cancelled.
            currentAppliedGrant = null;
        }

        /// <summary>
        /// Resets all the grant instances to their initial state.
        /// </summary>
        private void ResetInstances(ISignalParameters parameters)
        {
            foreach (KeyValuePair<string, GrantInstance> entry in instanceMap)
            {
                entry.Value.Reset();
            }

            availableDisplay.Clear();
            lockedDisplay.Clear();
            completedDisplay.Clear();

            currentAppliedGrant = null;
        }

        #region Serialization

        /// <see cref="GameComponent.Serialize(XmlWriter)"/>
        public override void Serialize(XmlWriter writer)
        {
            foreach (KeyValuePair<string, GrantInstance> entry in instanceMap)
            {
                // Every grant is written, including untouched ones, so the Completed, Locked and
                // Applied flags survive a load.
                GRANT_WRITER.Write(writer, entry.Value);
            }
        }

        /// <see cref="GameComponent.Deserialize(SimpleXmlNode)"/>
        public override void Deserialize(SimpleXmlNode node)
        {
            // NOTE: This should be called before Prepare(), since Prepare() uses
            // the deserialized instances to re-apply grants and
            // add to the displays
            for (int i = 0; i < node.Children.Count; i += 1)
            {
                SimpleXmlNode grantNode = node.Children[i];

                if (grantNode.TagName == "GrantInstance")
                {
                    string grantId = grantNode.GetAttribute("GrantId");
                    // Saved grants whose Id is no longer configured are ignored.
                    GrantInstance instance = instanceMap.Find(grantId);

                    if (instance != null) {
                        GRANT_LOADER.Load(grantNode, instance);
                    }
                }
            }
        }

        #endregion

        private object ResolveGrantInstance(IQueryRequest request)
        {
            string grantId = request.GetParameter("GrantId") as string;
            // An unknown or null Id throws, because the dictionary indexer is used instead of
            // Find.
            return instanceMap[grantId];
        }
    }
}
