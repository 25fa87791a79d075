/*
 * Serializable inspector data for one zone type: its color, minimum size, whether it must be
 * indoors, and a list of object requirements keyed by object name. Find, Add and RemoveRequirement
 * work on that list, and the Id exposed through Identifiable is the type string itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;

namespace Game
{
    /// <summary>
    /// Static data class for describing a zone type and its
    /// zone requirements through the inspector
    /// </summary>
    [Serializable]
    public class ZoneStaticData : Identifiable
    {

        [SerializeField]
        string type;

        [SerializeField]
        bool indoors;

        [SerializeField]
        Color color = ColorUtils.WHITE;

        [SerializeField]
        int minWidth = 5;

        [SerializeField]
        int minHeight = 5;

        [SerializeField]
        List<ZoneObjectRequirement> objectRequirements = new List<ZoneObjectRequirement>();

        public ZoneStaticData()
        {

        }

        /// <summary>
        /// Id and Type share the type field, so setting Id also changes Type.
        /// </summary>
        public string Id
        {
            get { return type; }
            set { type = value; }
        }

        public string Type
        {
            get { return type; }
        }

        public Color Color
        {
            get { return color; }
            set { color = value;  }
        }

        public int MinWidth
        {
            get { return minWidth; }
            set { minWidth = value; }
        }

        public int MinHeight
        {
            get { return minHeight; }
            set { minHeight = value; }
        }

        public ZoneObjectRequirement Find(string objectName)
        {
            // Linear search by exact object name; returns the first match, or null when there is
            // none.
            for(int i = 0; i < objectRequirements.Count; i++)
            {
                if(objectRequirements[i].ObjectName == objectName)
                {
                    return objectRequirements[i];
                }
            }
            return null;
        }

        public void Add(ZoneObjectRequirement requirement) 
        {
            // Add requires a non-empty name, a MinCount of at least 1 and no duplicate name, which
            // keeps at most one requirement per object. Entries set in the inspector are
            // serialized straight into the list without these checks.
            Assertion.AssertNotEmpty(requirement.ObjectName);
            Assertion.Assert(requirement.MinCount > 0);
            Assertion.Assert(Find(requirement.ObjectName) == null);
            objectRequirements.Add(requirement);
        }

        public int RequirementsCount
        {
            get { return objectRequirements.Count; }
        }

        public bool Indoors
        {
            get { return indoors; }
            set { indoors = value; }
        }

        public ZoneObjectRequirement GetRequirementAt(int index)
        {
            return objectRequirements[index];
        }

        public void RemoveRequirement(ZoneObjectRequirement requirement)
        {
            // List.Remove uses the type's Equals, removes only the first match, and does nothing
            // when the entry is absent.
            objectRequirements.Remove(requirement);
        }

    }
}
