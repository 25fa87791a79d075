using Common;
using Common.Query;
using Common.Signal;
using Common.Utils;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Handles updating a todo section to display progress on a grant.
    /// </summary>
    public class GrantTodoHandler
    {
        private GrantInstance grant;
        private TodoSection section;

        /// <summary>
        /// The next requirement that Update will check; it is reset to 0 on each Show.
        /// </summary>
        private int requirementIndex;

        private SimpleList<BulletPointEntry> requirementEntries =
            new SimpleList<BulletPointEntry>();

        /// <summary>
        /// Displays a todo section tracking the given grant.
        /// </summary>
        public void Show(GrantInstance grant)
        {
            // Only one section is tracked at a time, so a previous one is removed first and its
            // entries do not stay in the list.
            if (section != null)
            {
                Hide();
            }

            this.grant = grant;

            IQueryRequest request = QuerySystem.Start("AddTodoSection");
            request.AddParameter("Label", grant.GrantData.LocalizedName);
            section = QuerySystem.Complete<TodoSection>(request);
            section.Header.InfoLabel = "$" + TextUtils.AsCommaSeparated(grant.GrantData.Reward);

            for (int i = 0; i < this.grant.RequirementCount; i+= 1)
            {
                GrantRequirement requirement = this.grant.GetRequirementAt(i);

                RectTransform bulletTransform = section.AddItem("BulletPointEntry");
                BulletPointEntry entry = bulletTransform.GetComponent<BulletPointEntry>();
                Assertion.AssertNotNull(entry);

                entry.Label = requirement.Description;
                entry.HideButton();
                entry.ToggleInteractable = false;
                requirementEntries.Add(entry);
            }

            requirementIndex = 0;
        } 

        /// <summary>
        /// Removes the tracking todo section.
        /// </summary>
        public void Hide()
        {
            // Hide requires a prior Show, since it asserts that a section exists.
            Assertion.AssertNotNull(section);

            Signal sectionRemove = GameSignals.REMOVE_TODO_SECTION;
            sectionRemove.ClearParameters();
            sectionRemove.AddParameter("Section", section);
            sectionRemove.Dispatch();

            requirementEntries.Clear();
            section = null;
            grant = null;
        }

        public void Update()
        {
            if (grant == null || grant.RequirementCount == 0)
            {
                return;
            }

            GrantRequirement requirement = grant.GetRequirementAt(requirementIndex);

            if (requirement.IsMet())
            {
                requirementEntries[requirementIndex].ShowStrikethrough();
            }
            else
            {
                requirementEntries[requirementIndex].HideStrikethrough();
            }

            // Works round robin: with 3 requirements, successive calls check 0, 1, 2, 0, so each
            // entry is refreshed every third call.
            requirementIndex = (requirementIndex + 1) % grant.RequirementCount;
        }
    }
}
