/*
 * Met by chance: Random.value lies in [0, 1], so a probability of 0.25 is met roughly one time in
 * four.
 */
using Common;
using UnityEngine;

namespace GoapBrain {

    [Group("GoapBrain.General")]
    public class ProbabilityResolver : ConditionResolver {

        public ProbabilityResolver() {}

        public NamedFloat probability {get; set;}

        protected override bool Resolve(GoapAgent agent) {
            return Comparison.TolerantLesserThanOrEquals(Random.value, probability.Value);
        }
    }
}
