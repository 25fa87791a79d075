/*
 * Planner action that withdraws the Health component's pending treatment request and reports
 * success; a request must already exist.
 */
using UnityEngine;
using GoapBrain;
using Common;

namespace Game
{
	[Group("Game.Health")]
	public class CancelRequestedTreatment : ComponentAction<Health>
	{
		public override GoapResult Start(GoapAgent agent)
		{
			base.Start(agent);

			CachedComponent.CancelRequestedTreatment();
			return GoapResult.SUCCESS;
		}
	}
}
