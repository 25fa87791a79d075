/*
 * Maps grade strings to point values for the overall evaluation. EvaluationPanelHandler adds the
 * points for each criterion and divides by the points for "A".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;

namespace Game
{
    [Serializable]
    public class OverallEvaluationEntry
    {
        public string Grade     { get { return grade; } }
        public int Points       { get { return points; } }

        [SerializeField] private string grade = default;
        [SerializeField] private int points = default;
    }

    [CreateAssetMenu(menuName = "Game/OverallEvaluationTable")]
    public class OverallEvaluationTable : ScriptableObject
    {
        public int ResolvePoints(string grade)
        {
            // The map is filled on the first call. A duplicate grade keeps the later entry.
            if (map.Count == 0)
            {
                for (int i = 0; i < entries.Length; i++)
                {
                    var entry = entries[i];
                    map[entry.Grade] = entry;
                }
            }

            var result = map.Find(grade);
            if (result != null)
            {
                return result.Points;
            }

            // An unknown grade fails the assertion and contributes 0 points. This lowers the
            // overall rate rather than stopping it.
            Assertion.Assert(false, "Can't find entry for grade '{0}'.".FormatWith(grade));
            return 0;
        }

        //

        [SerializeField] private OverallEvaluationEntry[] entries = default;

        private Dictionary<string, OverallEvaluationEntry> map = new Dictionary<string, OverallEvaluationEntry>();
    }
}
