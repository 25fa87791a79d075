/*
 * Planner action that switches the sick agent to home recovery and always reports success.
 */
using UnityEngine;
using GoapBrain;
using Common;

namespace Game
{
	[Group("Game.Health")]
	public class StartRecoveryAtHome : ComponentAction<Health>
	{
		public override GoapResult Start(GoapAgent agent)
		{
			base.Start(agent);

			CachedComponent.StartRecoveryAtHome();

			return GoapResult.SUCCESS;
		}
	}
}
