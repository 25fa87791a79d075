/*
 * Condition that is true when the named need's value is strictly below compareValue. The Need is
 * looked up on the first resolve, kept in the need field and reused on every later resolve without
 * another lookup.
 */
namespace Game {
    using Common.Attributes;
    using GoapBrain;
    using Common;

    [Group ("Game.CharacterNeeds")]
    internal class IsNeedLesserThan : ComponentConditionResolver<CharacterNeeds> {
        public NamedString needName {
            get;
            set;
        }

        public NamedInt compareValue {
            get;
            set;
        }

        private Need need;

        protected override bool Resolve (GoapAgent agent) {
            base.Resolve (agent);

            if (need == null) {
                need = CachedComponent.GetNeed (needName.Value);
            }

            return need.Value < compareValue.Value;
        }
    }
}
