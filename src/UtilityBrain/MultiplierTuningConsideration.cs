/*
 * Scales an option by a fixed configured multiplier, keeping bonus 0 and rank int.MinValue. A
 * value of 0 drops the option, since the set then zeroes it. multiplierToSet must be assigned when
 * the parameterless constructor is used.
 */
using Common;
using UnityEngine;

namespace UtilityBrain {
    [Group("UtilityBrain.General")]
    public class MultiplierTuningConsideration : ConsiderationAdapter {

        public NamedFloat multiplierToSet { get; set; }


        public MultiplierTuningConsideration() { }


        public MultiplierTuningConsideration(float multiplierToSet) {
            this.multiplierToSet = new NamedFloat();
            this.multiplierToSet.Name = "multiplierToSet";
            this.multiplierToSet.Value = multiplierToSet;
        }


        public override void ComputeUtilities(GameObject subject, Option option) {
            base.ComputeUtilities(subject, option);
            Multiplier = multiplierToSet.Value;
            Rank = int.MinValue;
        }
    }
}
