/*
 * Planner action that caches the Health component on Start, then keeps running on each update
 * until no sickness is reported, and then succeeds.
 */
using UnityEngine;
using GoapBrain;
using Common;

namespace Game
{
	[Group("Game.Health")]
	public class WaitForRecovery : ComponentAction<Health>
	{
		private Health health = null;

		public override GoapResult Start(GoapAgent agent)
		{
			base.Start(agent);
			health = CachedComponent;
			return GoapResult.RUNNING;
		}

		public override GoapResult Update(GoapAgent agent)
		{
			if(!health.IsSick)
			{
				return GoapResult.SUCCESS;
			}
			return GoapResult.RUNNING;
		}
	}
}
