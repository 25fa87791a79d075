/*
 * Condition that is true when the subject of the agent's current schedule entry is a meal time.
 */
using Common;
using GoapBrain;
using UnityEngine;

namespace Game
{
	[Group("Game.Schedule")]
	internal class IsCurrentScheduleMealTime : ComponentConditionResolver<Schedule>
	{
		protected override bool Resolve(GoapAgent agent)
		{
			base.Resolve(agent);

			return CachedComponent.IsCurrentScheduleMealTime();
		}
	}
}
