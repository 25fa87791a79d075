using Common;
using GoapBrain;
using UnityEngine;

namespace Game
{
	[Group("Game.Schedule")]
	public class FailWhenTheresClass : ComponentAction<Schedule>
	{
		/// <summary>
		/// Succeeds only outside class time; a missing current entry counts as no class.
		/// </summary>
		public override GoapResult Start(GoapAgent agent)
		{
			// Resolves the components in the agent
			base.Start(agent);

			// Fails if it's class time now
			if (CachedComponent.IsCurrentScheduleRequiresClass())
			{
				return GoapResult.FAILED;
			}

			// Otherwise, everything went alright and exits the action
			return GoapResult.SUCCESS;
		}
	}
}
