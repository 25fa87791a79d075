/*
 * Adds a fixed configured bonus to an option, keeping multiplier 1 and rank int.MinValue so it
 * never raises the set's max rank. bonusToSet must be assigned when the parameterless constructor
 * is used.
 */
using Common;
using UnityEngine;

namespace UtilityBrain {
    [Group("UtilityBrain.General")]
    public class BonusTuningConsideration : ConsiderationAdapter {

        public NamedFloat bonusToSet { get; set; }


        public BonusTuningConsideration() { }


        public BonusTuningConsideration(float bonusToSet) {
            this.bonusToSet = new NamedFloat();
            this.bonusToSet.Name = "bonusToSet";
            this.bonusToSet.Value = bonusToSet;
        }


        public override void ComputeUtilities(GameObject subject, Option option) {
            base.ComputeUtilities(subject, option);
            Bonus = bonusToSet.Value;
            Rank = int.MinValue;
        }
    }
}
