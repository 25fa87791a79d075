/*
 * True once the current hour reaches the TimeTo of the last entry in list order. The schedule must
 * hold at least one entry.
 */
using Common;
using GoapBrain;
using UnityEngine;

namespace Game
{
	[Group("Game.Schedule")]
	public class IsDetentionTime : ComponentConditionResolver<Schedule>
	{
		/// <inheritdoc/>
		protected override bool Resolve(GoapAgent agent)
		{
			base.Resolve(agent);

			var schedule = CachedComponent;
			return schedule.CurrentHour >= schedule.LastEntry.TimeTo;
		}
	}
}
