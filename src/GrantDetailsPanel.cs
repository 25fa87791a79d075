/*
 * Shows one grant's details when SHOW_GRANT_DETAILS arrives: name, description, advance,
 * completion bonus and cancellation penalty, plus a bullet list of requirements built from pooled
 * entries. A locked grant's description is preceded by a line naming its parent grant, fetched
 * through the GetGrantInstance query. While a grant is shown, Update revisits one requirement per
 * frame in turn and sets its strikethrough from whether it is met. When the grant is completed,
 * each revisited entry is struck.
 */
using Common;
using Common.Query;
using Common.Utils;
using UnityEngine;
using UnityEngine.UI;
using Common.Signal;

namespace Game
{
    public class GrantDetailsPanel : SignalHandlerAcademiaComponent
    {
        [SerializeField]
        PrefabManager pool;

        [SerializeField]
        GameObject root;

        [SerializeField]
        Text grantNameLabel;

        [SerializeField]
        Text grantDescriptionLabel;

        [SerializeField]
        Text advanceLabel;

        [SerializeField]
        Text completionLabel;

        [SerializeField]
        Text cancellationLabel;

        [SerializeField] RectTransform listRoot;

        GrantInstance currentGrant;
        /// <summary>
        /// Index of the requirement Update checks this frame; it wraps around the requirement
        /// count.
        /// </summary>
        int requirementIndex;
        SimpleList<BulletPointEntry> requirementEntries = new SimpleList<BulletPointEntry>();

        protected override void Awake()
        {
            base.Awake();

            Assertion.AssertNotNull(pool);
            Assertion.AssertNotNull(root);
            Assertion.AssertNotNull(grantNameLabel);
            Assertion.AssertNotNull(grantDescriptionLabel);
            Assertion.AssertNotNull(advanceLabel);
            Assertion.AssertNotNull(completionLabel);
            Assertion.AssertNotNull(cancellationLabel);
            Assertion.AssertNotNull(listRoot);

            AddSignalListener(GameSignals.SHOW_GRANT_DETAILS, ShowDetails);

            // The panel starts hidden until a grant is shown.
            Hide();
        }

        private void ShowDetails(ISignalParameters parameters)
        {
            currentGrant = parameters.GetParameter("GrantInstance") as GrantInstance;
            // Restart the per-frame cycle at the first entry, since the new grant may have fewer
            // requirements than the last one.
            requirementIndex = 0;

            grantNameLabel.text = LocalizationCenter.GetTranslation("Grants/" + currentGrant.GrantData.Name);
            if (currentGrant.Locked)
            {
                Assertion.AssertNotEmpty(currentGrant.GrantData.ParentGrant);

                GrantInstance instance = ResolveGrantInstance(currentGrant.GrantData.ParentGrant);

                string mustCompleteGrant = LocalizationCenter.GetTranslation("MustCompleteGrant");

                // FormatWith fills the translated template with the parent grant's localized name,
                // and the grant's own description follows on the next line.
                grantDescriptionLabel.text = mustCompleteGrant.FormatWith(instance.GrantData.LocalizedName) + "\n";
                grantDescriptionLabel.text += LocalizationCenter.GetTranslation("Grants/" + currentGrant.GrantData.Description);
            }
            else
            {
                grantDescriptionLabel.text = LocalizationCenter.GetTranslation("Grants/" + currentGrant.GrantData.Description);
            }

            string advance = LocalizationCenter.GetTranslation("Advance");
            advanceLabel.text = "${0} {1}".FormatWith(currentGrant.GrantData.Advance.AsCommaSeparated(), advance);

            string completionBonus = LocalizationCenter.GetTranslation("CompletionBonus");
            completionLabel.text = "${0} {1}".FormatWith(currentGrant.GrantData.Reward.AsCommaSeparated(), completionBonus);

            string cancellationPenalty = LocalizationCenter.GetTranslation("CancellationPenalty");
            cancellationLabel.text = "${0} {1}".FormatWith(currentGrant.GrantData.Penalty.AsCommaSeparated(), cancellationPenalty);

            UpdateRequirementsDisplay(currentGrant);

            Show();
        }

        static GrantInstance ResolveGrantInstance(string grantId)
        {
            IQueryRequest request = QuerySystem.Start("GetGrantInstance");

            request.AddParameter("GrantId", grantId);

            return QuerySystem.Complete<GrantInstance>(request);
        }

        void UpdateRequirementsDisplay(GrantInstance grant)
        {
            // Returns the previous grant's entries to the pool before building the new list.
            for (int loop = 0; loop < requirementEntries.Count; loop++)
            {
                requirementEntries[loop].Recycle();
            }

            requirementEntries.Clear();

            for (int loop = 0; loop < grant.RequirementCount; loop++)
            {
                GrantRequirement requirement = grant.GetRequirementAt(loop);

                GameObject item = pool.Request("BulletPointEntry");

                item.transform.SetParent(listRoot);
                // SetParent keeps world scale by default and so can change localScale; resetting
                // it gives each entry its own size under the list.
                item.transform.localScale = VectorUtils.ONE;

                BulletPointEntry entry = item.GetComponent<BulletPointEntry>();

                entry.Label = requirement.Description;
                entry.ToggleInteractable = false;

                entry.HideButton();
                entry.HideStrikethrough();

                // The initial strikethrough counts met requirements only once the grant is
                // applied, and strikes every entry of a completed grant.
                if (grant.Applied && requirement.IsMet())
                {
                    entry.ShowStrikethrough();
                }

                if (grant.Completed)
                {
                    entry.ShowStrikethrough();
                }

                requirementEntries.Add(entry);
            }
        }

        void Hide()
        {
            root.Deactivate();
        }

        void Show()
        {
            root.Activate();
        }

        private void Update()
        {
            // Nothing is cycled before a grant is shown or when it has no requirements, which also
            // keeps the modulo below from dividing by zero.
            if (currentGrant == null || currentGrant.RequirementCount == 0)
            {
                return;
            }

            if (currentGrant.Completed)
            {
                requirementEntries[requirementIndex].ShowStrikethrough();
            }
            else
            {
                UpdateRequirement();
            }

            // With 3 requirements the index goes 0, 1, 2, 0, and so on, so each entry is refreshed
            // every third frame.
            requirementIndex = (requirementIndex + 1) % currentGrant.RequirementCount;
        }

        /// <summary>
        /// Unlike the initial build, this ignores Applied, so a met requirement is struck even
        /// while the grant is not applied.
        /// </summary>
        void UpdateRequirement()
        {
            GrantRequirement requirement = currentGrant.GetRequirementAt(requirementIndex);

            if (requirement.IsMet())
            {
                requirementEntries[requirementIndex].ShowStrikethrough();
            }
            else
            {
                requirementEntries[requirementIndex].HideStrikethrough();
            }
        }
    }
}
