/*
 * Condition that holds when the nurse has a zone handler whose zone is usable.
 */
namespace Game
{
	[Common.Group("Game.Nurse")]
	public class HasClinic : GoapBrain.ComponentConditionResolver<Nurse>
	{
		public HasClinic()
		{
		}

		protected override bool Resolve(GoapBrain.GoapAgent agent)
		{
			base.Resolve(agent);

			return CachedComponent.HasClinic;
		}
	}
}
