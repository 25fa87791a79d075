/*
 * Gives the option a rank of 25 while CharacterNeeds reports sleeping, and zeroes its multiplier
 * in every other case.
 */
namespace Game {
    using Common.Attributes;
    using UtilityBrain;
    using UnityEngine;
    using Common;

    [Group ("Game.CharacterNeeds")]
    public class ForceSleepConsideration : ComponentConsideration<CharacterNeeds> {
        public override void ComputeUtilities (GameObject subject, Option option) {
            base.ComputeUtilities (subject, option);

            if (Component.Sleeping) {
                Rank = 25;
            } else {
                Multiplier = 0f;
            }
        }
    }
}
