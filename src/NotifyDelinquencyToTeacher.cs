/*
 * Planner action that finds the teacher tied to the agent's current schedule entry and reports the
 * delinquency to that teacher. When no teacher is found it still succeeds, so the report is simply
 * dropped.
 */
using Common;
using GoapBrain;

namespace Game
{

	[Group("Game.Delinquency")]
	public class NotifyDelinquencyToTeacher : ComponentAction<Delinquency>
	{
		private Schedule schedule;

		public override GoapResult Start(GoapAgent agent)
		{
			base.Start(agent);

			if(schedule == null)
			{
				schedule = agent.GetComponent<Schedule>();
			}

			ScheduleEntry currentEntry = schedule.ResolveCurrentSchedule();
			Teacher teacher = TeachersManager.FindTeacher(currentEntry);
			if(teacher == null)
			{
				// No teacher around, just forget about this
				return GoapResult.SUCCESS;
			}

			teacher.NotifyDelinquency(CachedComponent);

			return GoapResult.SUCCESS;
		}
	}

}
