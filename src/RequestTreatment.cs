/*
 * Planner action that succeeds when Health.RequestTreatment queues a task and fails when the agent
 * is not on a clinic zone.
 */
using UnityEngine;
using GoapBrain;
using Common;

namespace Game
{
	[Group("Game.Health")]
	public class RequestTreatment : ComponentAction<Health>
	{
		public override GoapResult Start(GoapAgent agent)
		{
			base.Start(agent);

			return CachedComponent.RequestTreatment() ? GoapResult.SUCCESS : GoapResult.FAILED;
		}
	}
}
