/*
 * Condition that passes the Schedule's home-time check through after base resolves the component.
 */
using Common;
using GoapBrain;
using UnityEngine;

namespace Game
{
	[Group("Game.Schedule")]
	internal class IsHomeTime : ComponentConditionResolver<Schedule>
	{
		protected override bool Resolve(GoapAgent agent)
		{
			base.Resolve(agent);

			return CachedComponent.IsHomeTime();
		}
	}
}
