/*
 * Planner condition that is true once the agent's Health component is marked medicated.
 */
using UnityEngine;
using GoapBrain;
using Common;

namespace Game
{
	[Group("Game.Health")]
	public class IsMedicated : ComponentConditionResolver<Health>
	{
		protected override bool Resolve(GoapAgent agent)
		{
			base.Resolve(agent);

			return CachedComponent.Medicated;
		}
	}
}
