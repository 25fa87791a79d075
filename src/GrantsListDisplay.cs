using System.Collections.Generic;
using Common;
using Common.Signal;
using Common.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// Display of both available and locked grants.
    /// </summary>
    /// <remarks>
    /// It's the responsibility of the owner to remove grants that are locked
    /// after others are completed. This class only references a subset of all
    /// existing grants; they can be in one of two states and each state has
    /// its own subset.
    /// </remarks>
    public class GrantsListDisplay : SignalHandlerAcademiaComponent
    {
        #region Inspector

        /// <summary>
        /// Pool of objects to maintain grant entries.
        /// </summary>
        [SerializeField]
        private PrefabManager pool;

        /// <summary>
        /// ToggleGroup that organizes the bullet points together.
        /// </summary>
        [SerializeField]
        private ToggleGroup toggleGroup;

        /// <summary>
        /// Root object of the list display.
        /// </summary>
        [SerializeField]
        private RectTransform listRoot;

        /// <summary>
        /// Whether this list represents the grants available to be
        /// played, or the grants which are locked (awaiting to be unlocked).
        /// </summary>
        [SerializeField]
        private bool availableList;

        /// <summary>
        /// How is a grant displayed if it's highlighted (applied)?
        /// </summary>
        [SerializeField]
        private Color highlightColor = ColorUtils.GREEN;

        /// <summary>
        /// How is a grant displayed if it's not highlighted (not applied)?
        /// </summary>
        [SerializeField]
        private Color unhighlightColor = ColorUtils.WHITE;

        #endregion

        /// <summary>
        /// Map of active entries.
        /// </summary>
        private Dictionary<GrantInstance, BulletPointEntry> entryMap =
            new Dictionary<GrantInstance, BulletPointEntry>();

        /// <see cref="GameComponent.Awake"/>
        protected override void Awake()
        {
            base.Awake();

            Assertion.AssertNotNull(pool);
            Assertion.AssertNotNull(toggleGroup);
            Assertion.AssertNotNull(listRoot);
        }

        /// <summary>
        /// Clears the list of all entries.
        /// </summary>
        public void Clear()
        {
            foreach (KeyValuePair<GrantInstance, BulletPointEntry> entry in entryMap)
            {
                entry.Value.Recycle();
            }

            entryMap.Clear();
        }

        /// <summary>
        /// Adds a grant entry for the given instance.
        /// </summary>
        public void AddEntry(GrantInstance instance)
        {
            // Adding a grant that is already listed fails the assertion, so owners must remove an
            // entry before adding it again.
            Assertion.Assert(
                !entryMap.ContainsKey(instance),
                instance.GrantId
            );

            // Use pools to avoid unnecessary instantiations
            GameObject bulletPointObject = pool.Request("BulletPointEntry");
            // The localScale reset is needed because a pooled object can keep a stale scale after
            // reparenting.
            bulletPointObject.transform.SetParent(listRoot);
            bulletPointObject.transform.localScale = VectorUtils.ONE;

            BulletPointEntry entry = bulletPointObject.GetComponent<BulletPointEntry>();
            entry.ToggleGroup = toggleGroup;
            entry.Label = LocalizationCenter.GetTranslation(
                "Grants/" + instance.GrantData.Name
            );

            // available = button(apply), locked/completed = no button
            if (availableList)
            {
                entry.ShowButton();
            }
            else
            {
                entry.HideButton();
            }

            // Show details when clicked
            entry.OnSelectAction = delegate()
            {
                Signal showGrant = GameSignals.SHOW_GRANT_DETAILS;
                showGrant.ClearParameters();
                showGrant.AddParameter("GrantInstance", instance);
                showGrant.Dispatch();
            };

            // New entries always start unhighlighted. The owner highlights the applied grant
            // afterwards.
            entry.HighlightBackgroundColor = unhighlightColor;
            
            entry.HideStrikethrough();

            // The strikethrough is set on every add because pooled entries may keep it from
            // earlier use.
            if (instance.Completed)
            {
                entry.ShowStrikethrough();
            }

            entryMap[instance] = entry;
        }
        
        /// <summary>
        /// Removes the entry for the given instance.
        /// </summary>
        public void RemoveEntry(GrantInstance instance)
        {
            // Removing a grant that is not listed does nothing.
            BulletPointEntry entry = entryMap.Find(instance);

            if (entry == null)
            {
                return;
            }

            entryMap[instance].Recycle();
            entryMap.Remove(instance);
        }

        /// <summary>
        /// Changes the entry for the given instance to highlighted color.
        /// </summary>
        public void HighlightEntry(GrantInstance instance)
        {
            Assertion.Assert(entryMap.ContainsKey(instance), instance.GrantId);
            entryMap[instance].HighlightBackgroundColor = highlightColor;
        }

        /// <summary>
        /// Changes the entry for the given instance to normal color.
        /// </summary>
        public void UnhighlightEntry(GrantInstance instance)
        {
            // Unlike HighlightEntry, there is no assertion here, so a missing entry throws on
            // lookup.
            entryMap[instance].HighlightBackgroundColor = unhighlightColor;
        }

        /// <summary>
        /// Updates the buttons of the entries currently displayed. Avoid
        /// called it frequently (e.g. update), it uses too much memory.
        /// </summary>
        public void UpdateButtonStates()
        {
            string cancelText = LocalizationCenter.GetTranslation("Cancel");
            string applyText = LocalizationCenter.GetTranslation("Apply");

            // The first applied entry decides the mode for the whole list.
            BulletPointEntry appliedEntry = FindAppliedEntry();

            // Allow applying for all available if nothing has been applied
            if (appliedEntry == null)
            {
                foreach (KeyValuePair<GrantInstance, BulletPointEntry> entry in entryMap)
                {
                    // The closure captures the loop's KeyValuePair, which is a fresh copy each
                    // iteration, so each button applies its own grant.
                    entry.Value.SetupButton(applyText, true, delegate() {
                        Signal applyGrant = GameSignals.APPLY_GRANT;
                        applyGrant.ClearParameters();
                        applyGrant.AddParameter("GrantInstance", entry.Key);
                        applyGrant.Dispatch();

                        Signal showGrant = GameSignals.SHOW_GRANT_DETAILS;
                        showGrant.ClearParameters();
                        showGrant.AddParameter("GrantInstance", entry.Key);
                        showGrant.Dispatch();
                    });

                    entry.Value.ShowButton();
                }
            }
            else
            {
                foreach (KeyValuePair<GrantInstance, BulletPointEntry> entry in entryMap)
                {
                    if (entry.Key.Applied)
                    {
                        entry.Value.SetupButton(cancelText, false, delegate() {
                            Signal cancelGrant = GameSignals.CANCEL_GRANT;

                            cancelGrant.ClearParameters();
                            cancelGrant.AddParameter("GrantInstance", entry.Key);
                            cancelGrant.Dispatch();
                        });
                    }
                    else
                    {
                        // While a grant is applied, only its own entry keeps a button, and that
                        // button cancels.
                        entry.Value.HideButton();
                    }
                }
            }
        }

        private BulletPointEntry FindAppliedEntry()
        {
            foreach (KeyValuePair<GrantInstance, BulletPointEntry> entry in entryMap)
            {
                if (entry.Key.Applied)
                {
                    return entry.Value;
                }
            }

            return null;
        }
    }
}
