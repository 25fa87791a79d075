/*
 * Planner action that runs the agent's book-reading learning component once and always reports
 * success.
 */
using Common;

namespace Game
{
	[Group("Game.Subject")]
	public class LearnFromReading : GoapBrain.ComponentAction<BookReadingLearning>
	{
		public override GoapBrain.GoapResult Start(GoapBrain.GoapAgent agent)
		{
			base.Start(agent);

			CachedComponent.Learn();

			return GoapBrain.GoapResult.SUCCESS;
		}
	}
}
