/*
 * Planner condition that is true once the agent has begun recovering from sickness at home.
 */
using UnityEngine;
using GoapBrain;
using Common;

namespace Game
{
	[Group("Game.Health")]
	public class RecoverAtHomeStarted : ComponentConditionResolver<Health>
	{
		protected override bool Resolve(GoapAgent agent)
		{
			base.Resolve(agent);
			return CachedComponent.RecoverAtHomeStarted;
		}
	}
}
