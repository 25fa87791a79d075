/*
 * Boosts an option only while the named need is at or below its danger level, and the boost grows
 * as the value falls further.
 */
namespace Game {
    using Common.Attributes;
    using UtilityBrain;
    using UnityEngine;
    using Common;

    [Group ("Game.CharacterNeeds")]
    internal class NeedDangerLevelConsideration : ComponentConsideration<CharacterNeeds> {
        public NamedString needName {
            get;
            set;
        }

        private Need need;

        public NeedDangerLevelConsideration () { }

        /// <summary>
        /// Builds the named value in code, so that instances created without a data source still
        /// have a need name.
        /// </summary>
        public NeedDangerLevelConsideration (string needName) {
            this.needName = new NamedString ();
            this.needName.Name = "needName";
            this.needName.Value = needName;
        }

        public override void ComputeUtilities (GameObject subject, Option option) {
            base.ComputeUtilities (subject, option);

            if (need == null) {
                need = Component.GetNeed (needName.Value);
                Assertion.AssertNotNull (need);
            }

            if (need.Value > need.DangerLevel) {
                Multiplier = 0f;
                return;
            }

            // Example: with danger level 20 and value 5, the multiplier is 15/20 + 1 = 1.75; it is
            // 1.0 at the threshold and 2.0 at zero. The rank is 5 plus the need's priority.
            Multiplier = (need.DangerLevel - need.Value) / need.DangerLevel + 1f;
            Rank = 5 + need.Priority;
        }
    }
}
