/*
 * Condition that is true when the current schedule entry is a class, and false when no entry
 * covers the current hour.
 */
using Common;
using GoapBrain;
using UnityEngine;

namespace Game
{
	///<summary>
	///IsCurrentScheduleRequiresClass implementation.
	///</summary>
	[Group("Game.Schedule")]
	internal class IsCurrentScheduleRequiresClass : ComponentConditionResolver<Schedule>
	{
		protected override bool Resolve(GoapAgent agent)
		{
			base.Resolve(agent);

			return CachedComponent.IsCurrentScheduleRequiresClass();
		}
	}
}
