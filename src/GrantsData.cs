/*
 * Asset that holds the list of grant definitions and offers lookup by id or index, plus adding and
 * removing grants.
 */
using Common;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    [CreateAssetMenu(menuName = "Academia/GrantsData")]
    public class GrantsData : ScriptableObject
    {
        [SerializeField] private List<Grant> grants = new List<Grant>();

        public Grant Find(string id)
        {
            for (int loop = 0; loop < grants.Count; loop++)
            {
                if (grants[loop].Id.Equals(id))
                {
                    return grants[loop];
                }
            }

            // Returns null when no grant has that id.
            return null;
        }

        public Grant GetAt(int index)
        {
            return grants[index];
        }

        /// <summary>
        /// A duplicate id trips the assertion. A new grant uses its id as its Name and id plus
        /// ".Description" as its description key, so "Lab" gets "Lab.Description".
        /// </summary>
        public Grant AddGrant(string grantId)
        {
            Assertion.Assert(Find(grantId) == null);

            Grant grant = new Grant();

            grant.Id = grantId;
            grant.Name = grantId;
            grant.Description = grantId + ".Description";

            grants.Add(grant);

            return grant;
        }

        public void RemoveGrant(Grant grant)
        {
            grants.Remove(grant);
        }

        public int Count
        {
            get { return grants.Count; }
        }
    }
}
