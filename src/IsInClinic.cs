/*
 * Planner condition that is true while the agent stands inside its usable clinic zone.
 */
using UnityEngine;
using GoapBrain;
using Common;

namespace Game
{
	[Group("Game.Health")]
	public class IsInClinic : ComponentConditionResolver<Health>
	{
		protected override bool Resolve(GoapAgent agent)
		{
			base.Resolve(agent);

			return CachedComponent.IsInClinic;
		}
	}
}
