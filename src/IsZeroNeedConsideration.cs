/*
 * Scores an option by whether the named need has reached exactly zero: at zero it applies the
 * configured rank and multiplier, and otherwise it zeroes the multiplier. The Need is resolved on
 * first use and cached.
 */
namespace Game {
    using Common.Attributes;
    using UtilityBrain;
    using UnityEngine;
    using Common;

    [Group ("Game.CharacterNeeds")]
    public class IsZeroNeedConsideration : ComponentConsideration<CharacterNeeds> {
        private Need need;

        #region NamedValues
        public NamedString needName {
            get;
            set;
        }

        public NamedInt rankToUse {
            get;
            set;
        }

        public NamedFloat multiplierToUse {
            get;
            set;
        }
        #endregion NamedValues

        public override void ComputeUtilities (GameObject subject, Option option) {
            base.ComputeUtilities (subject, option);

            if (need == null) {
                need = Component.GetNeed (needName.Value);
                Assertion.AssertNotNull (need);
            }

            // An exact comparison works here because Need's value setter clamps at 0, so a need
            // drained past zero ends up at exactly 0.
            if (need.Value == 0f) {
                Rank = rankToUse.Value;
                Multiplier = multiplierToUse.Value;
            } else {
                Multiplier = 0f;
            }
        }
    }
}
