using GoapBrain;
using Common;

namespace Game
{
	/// <summary>
	/// Keeps running until a nurse has medicated the character, so the treatment request can be
	/// closed before a nurse takes it up again.
	/// </summary>
	[Group("Game.Health")]
	public class WaitForMedication : ComponentAction<Health>
	{
		public override GoapResult Start(GoapAgent agent)
		{
			base.Start(agent);
			return Update(agent);
		}

		public override GoapResult Update(GoapAgent agent)
		{
			return CachedComponent.Medicated ? GoapResult.SUCCESS : GoapResult.RUNNING;
		}
	}
}
