/*
 * Holds the runtime state of one grant next to its Grant definition: locked, applied and completed
 * flags in reactive properties, and the requirement objects added at setup. GrantId and the three
 * flags carry the Persist attribute. Locked reads and stores false whenever the definition has no
 * parent grant, so GrantData must be assigned before Locked or Reset is used.
 */
using Common.Debugging;
using Common.Utils;
using UniRx;
using UnityEngine;
using Common;

namespace Game
{
    public class GrantInstance
    {
        string grantId;
        Grant grantData;

        ReactiveProperty<bool> locked = new ReactiveProperty<bool>();
        ReactiveProperty<bool> applied = new ReactiveProperty<bool>();
        ReactiveProperty<bool> completed = new ReactiveProperty<bool>();

        SimpleList<GrantRequirement> requirements = new SimpleList<GrantRequirement>();

        [Persist]
        public string GrantId
        {
            get { return grantId; }
            set { grantId = value; }
        }

        [Persist]
        public bool Locked
        {
            // With no parent grant, the getter reports false whatever was stored.
            get
            {
                if (string.IsNullOrEmpty(GrantData.ParentGrant))
                {
                    return false;
                }

                return locked.Value;
            }

            set
            {
                // The value is stored first and then forced back to false when there is no parent
                // grant.
                locked.Value = value;

                if (string.IsNullOrEmpty(GrantData.ParentGrant))
                {
                    locked.Value = false;
                }
            }
        }

        [Persist]
        public bool Applied
        {
            get { return applied.Value; }
            set { applied.Value = value; }
        }

        [Persist]
        public bool Completed
        {
            get { return completed.Value; }
            set { completed.Value = value; }
        }

        public Grant GrantData
        {
            get { return grantData; }
            set { grantData = value; }
        }

        public void AddRequirement(GrantRequirement requirement)
        {
            requirements.Add(requirement);
        }

        public int RequirementCount
        {
            get { return requirements.Count; }
        }

        public GrantRequirement GetRequirementAt(int index)
        {
            return requirements[index];
        }

        /// <summary>
        /// Returns to the initial state: not applied, not completed, and locked only when a parent
        /// grant exists.
        /// </summary>
        public void Reset()
        {
            Applied = false;
            Locked = true;
            Completed = false;
        }
    }
}
