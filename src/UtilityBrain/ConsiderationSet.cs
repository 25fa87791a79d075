/*
 * Groups considerations under an id and folds their outputs into one option's utility values: the
 * highest rank, the summed bonus and the product of the multipliers.
 */
using Common;
using Common.Utils;
using UnityEngine;

namespace UtilityBrain {

    /// <summary>
    /// Represents a collection of {@link Consideration}s.
    /// </summary>
    public class ConsiderationSet {

        public string Id { get => id; }


        private readonly string id;
        private readonly SimpleList<IConsideration> considerationList;


        public ConsiderationSet(string id) {
            this.id = id;
            this.considerationList = new SimpleList<IConsideration>();
        }


        public void Add(IConsideration consideration) {
            this.considerationList.Add(consideration);
        }


        /// <summary>
        /// Example: rank 3, bonus 2 and multiplier 0.5, plus rank int.MinValue, bonus 1 and
        /// multiplier 2, give rank 3, bonus 3 and multiplier 1. An empty set gives int.MinValue, 0
        /// and 1.
        /// </summary>
        public void AssignUtilityValues(GameObject subject, Option option) {
            /*
             * Iterate all existing considerations
             */
            int maxRank = int.MinValue;
            float totalBonus = 0.0f;
            float finalMultiplier = 1.0f;
            for (int i = 0; i < considerationList.Count; ++i) {
                IConsideration consideration = considerationList[i];
                consideration.ComputeUtilities(subject, option);

                // A multiplier is zero
                if (Comparison.TolerantEquals(consideration.Multiplier, 0.0f)) {
                    // Any zero multiplier zeroes the option and skips the remaining
                    // considerations, whose ComputeUtilities then never runs.
                    option.SetUtilityValues(0, 0.0f, 0.0f);
                    return;
                }

                // Not a zero
                if (consideration.Rank > maxRank) {
                    maxRank = consideration.Rank;
                }
                totalBonus += consideration.Bonus;
                finalMultiplier *= consideration.Multiplier;
            }

            option.SetUtilityValues(maxRank, totalBonus, finalMultiplier);
        }
    }
}
