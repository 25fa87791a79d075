/*
 * Sets an option's rank to a fixed configured value while leaving bonus 0 and multiplier 1.
 * rankTuning must be assigned when the parameterless constructor is used.
 */
using Common;
using UnityEngine;

namespace UtilityBrain {
    [Group("UtilityBrain.General")]
    public class RankTuningConsideration : ConsiderationAdapter {

        public NamedInt rankTuning { get; set; }


        public RankTuningConsideration() { }


        public RankTuningConsideration(int rank) {
            this.rankTuning = new NamedInt();
            this.rankTuning.Name = "rankValue";
            this.rankTuning.Value = rank;
        }


        public override void ComputeUtilities(GameObject subject, Option option) {
            base.ComputeUtilities(subject, option);
            Rank = rankTuning.Value;
        }
    }
}
