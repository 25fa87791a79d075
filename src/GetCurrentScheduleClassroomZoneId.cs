/*
 * Writes the current schedule entry's classroom zone id into the result variable. It fails when no
 * entry covers the current hour, and the id written can be -1.
 */
using Common;
using GoapBrain;
using UnityEngine;

namespace Game
{
	[Group("Game.Schedule")]
	internal class GetCurrentScheduleClassroomZoneId : ComponentAction<Schedule>
	{
		[EditorHint("Selection")]
		public NamedInt result { get; set; }

		public override GoapResult Start(GoapAgent agent)
		{
			base.Start(agent);

			var entry = CachedComponent.ResolveCurrentSchedule();
			if (entry == null)
			{
				return GoapResult.FAILED;
			}

			result.Value = entry.ClassroomZoneId;

			return GoapResult.SUCCESS;
		}
	}
}
