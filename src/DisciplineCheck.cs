/*
 * Exposes the Discipline roll as a GOAP condition, and each resolution makes a fresh random roll.
 */
using Common;

namespace Game {
	[Group("Game.Discipline")]
	public class DisciplineCheck : GoapBrain.ComponentConditionResolver<Discipline> {
		protected override bool Resolve(GoapBrain.GoapAgent agent) {
			base.Resolve(agent);
			return CachedComponent.DisciplineCheck;
		}
	}
}
