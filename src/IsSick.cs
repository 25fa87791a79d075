/*
 * Planner condition that is true while the agent's Health component has a sickness id.
 */
using UnityEngine;
using GoapBrain;
using Common;

namespace Game
{
	[Group("Game.Health")]
	public class IsSick : ComponentConditionResolver<Health>
	{
		protected override bool Resolve(GoapAgent agent)
		{
			base.Resolve(agent);
			return CachedComponent.IsSick;
		}
	}
}
