/*
 * Serializable definition of one grant, stored in a GrantsData asset. It holds an id, localization
 * keys for its name and description, and the advance, completion reward and cancellation penalty
 * amounts that the details panel shows with a dollar sign. It also holds an optional parent grant
 * id, an enabled flag and its requirement classes.
 */
using Common;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    [System.Serializable]
    public class Grant : Identifiable
    {
        [SerializeField] string id;
        [SerializeField] string name;
        [SerializeField] string description;
        [SerializeField] int reward;
        [SerializeField] int advance;
        [SerializeField] int penalty;
        /// <summary>
        /// Id of the grant that must be completed first; when empty, GrantInstance.Locked always
        /// reads false.
        /// </summary>
        [SerializeField] string parentGrant;
        [SerializeField] bool enabled = true;

        /// <summary>
        /// Requirement classes, each described by a ClassData entry.
        /// </summary>
        [SerializeField] List<ClassData> requirements = new List<ClassData>();

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string LocalizedName
        {
            // Name is a key inside the "Grants/" group: a Name of "Lab" looks up "Grants/Lab".
            get { return LocalizationCenter.GetTranslation("Grants/" + Name); }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public string LocalizedDescription
        {
            // Uses the same prefix, so a Description of "Lab.Description" looks up
            // "Grants/Lab.Description".
            get { return LocalizationCenter.GetTranslation("Grants/" + Description); }
        }

        public int Reward
        {
            get { return reward; }
            set { reward = value; }
        }

        public int Advance
        {
            get { return advance; }
            set { advance = value; }
        }

        public int Penalty
        {
            get { return penalty; }
            set { penalty = value; }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        public List<ClassData> Requirements
        {
            get { return requirements; }
        }

        public string ParentGrant
        {
            get { return parentGrant; }
            set { parentGrant = value; }
        }
    }
}
