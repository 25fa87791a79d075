/*
 * Condition that is true when the named need's value is at or below its danger level, within
 * Comparison's tolerance; the name must be set and the need must exist on the character.
 */
namespace Game {
    using Common.Attributes;
    using GoapBrain;
    using Common;

    [Group ("Game.CharacterNeeds")]
    internal class IsNeedDangerLevel : ComponentConditionResolver<CharacterNeeds> {
        public NamedString needName {
            get;
            set;
        }

        protected override bool Resolve (GoapAgent agent) {
            base.Resolve (agent);
            Assertion.AssertNotEmpty (needName.Value);

            Need need = CachedComponent.GetNeed (needName.Value);
            Assertion.AssertNotNull (need);

            return need.IsDangerLevel;
        }
    }
}
