/*
 * Condition that is true when the named need's value is at or below its low level, within
 * Comparison's tolerance; the need is looked up on every resolve and must exist.
 */
namespace Game {
    using Common.Attributes;
    using GoapBrain;
    using Common;

    [Group ("Game.CharacterNeeds")]
    internal class IsNeedLowLevel : ComponentConditionResolver<CharacterNeeds> {
        public NamedString needName {
            get;
            set;
        }

        protected override bool Resolve (GoapAgent agent) {
            base.Resolve (agent);

            Need need = CachedComponent.GetNeed (needName.Value);
            Assertion.AssertNotNull (need);

            return need.IsLowLevel;
        }
    }
}
