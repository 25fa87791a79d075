/*
 * Goal-planning condition that is true exactly while the character's needs component has its
 * Eating flag set.
 */
namespace Game {
    using Common.Attributes;
    using GoapBrain;
    using Common;

    [Group ("Game.CharacterNeeds")]
    internal class IsEating : ComponentConditionResolver<CharacterNeeds> {
        protected override bool Resolve (GoapAgent agent) {
            base.Resolve (agent);
            return CachedComponent.Eating;
        }
    }
}
