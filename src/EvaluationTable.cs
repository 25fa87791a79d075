/*
 * A serializable grading table identified by a string id. Its integer ranges map a value to an
 * evaluation entry. EvaluationTablePool looks tables up by id, and ResolveGrade queries them.
 */
using System;
using UnityEngine;

namespace Game
{
    //
    //	PUBLIC
    //

    [Serializable]
    public class EvaluationTable
    {
        public const string PASSING_RATE = "PassingRate";
        public const string CLEANLINESS = "Cleanliness";

        //

        public string Id              { get { return id; } }

        /// <summary>
        /// The scan returns the first entry whose inclusive range holds the value, so the earliest
        /// of overlapping ranges wins. It returns null if no range matches.
        /// </summary>
        public EvaluationTableEntry FindEntryInRangeOf(int value)
        {
            for (int i = 0; i < entries.Length; ++i)
            {
                if (entries[i].IsInRange(value))
                {
                    return entries[i];
                }
            }
            return null;
        }

        //
        //	PRIVATE
        //

        [SerializeField] private string                 id = default;
        [SerializeField] private EvaluationTableEntry[] entries = default;
    }
}
