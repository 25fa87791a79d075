/*
 * Planner action that requests a class through the assign-class signal and then checks the student
 * again. It succeeds only if a class is now assigned. It fails if one already existed or none was
 * given. A newly assigned student with an empty schedule gets the default schedule.
 */
using Common;
using GoapBrain;

using Common.Signal;

namespace Game
{

	[Group("Game.Student")]
	internal class ReserveClass : ComponentAction<Student>
	{
		public override GoapResult Start(GoapAgent agent)
		{
			base.Start(agent);

			if(CachedComponent.HasClass)
			{
				return GoapResult.FAILED;
			}

			Signal assignClass = GameSignals.ASSIGN_CLASS;
			assignClass.ClearParameters();
			assignClass.AddParameter("Student", CachedComponent);
			assignClass.Dispatch();

			if(CachedComponent.HasClass)
			{
				Schedule schedule = agent.GetComponent<Schedule>();
				if(schedule.Count <= 0)
				{
					ClassroomManager.AssignDefaultSchedule(CachedComponent);
				}

				return GoapResult.SUCCESS;
			}

			return GoapResult.FAILED;
		}
	}

}
