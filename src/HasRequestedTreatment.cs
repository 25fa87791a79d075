/*
 * Planner condition that is true while the agent's Health component holds a pending treatment
 * task.
 */
using UnityEngine;
using GoapBrain;
using Common;

namespace Game
{
	[Group("Game.Health")]
	public class HasRequestedTreatment : ComponentConditionResolver<Health>
	{
		protected override bool Resolve(GoapAgent agent)
		{
			base.Resolve(agent);

			return CachedComponent.HasRequestedTreatment;
		}
	}
}
