/*
 * A ScriptableObject asset that maps grade strings to the colours used to draw them. On the first
 * lookup it fills a dictionary from the serialized entries and reuses it after that.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;

namespace Game
{
    //
    //  PUBLIC
    //

    [CreateAssetMenu(menuName = "Game/EvaluationColorPool")]
    public class EvaluationColorPool : ScriptableObject
    {
        public Color FindColor(string grade)
        {
            // The map is filled on the first lookup. If the entry array is empty it stays empty
            // and this loop runs again on every call. Duplicate grades keep the last entry.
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
                return result.Color;
            }

            // An unknown grade fails the assertion, and the label falls back to white.
            Assertion.Assert(false, "Can't find entry for grade '{0}'.".FormatWith(grade));
            return ColorUtils.WHITE;
        }

        //	PRIVATE MEMBERS

        [SerializeField] private EvaluationColorEntry[] entries = default;
        private Dictionary<string, EvaluationColorEntry> map = new Dictionary<string, EvaluationColorEntry>();
    }
}
