/*
 * Planner action that asks the student to reserve a classroom slot and always reports success.
 */
using Common;
using GoapBrain;

namespace Game
{

	[Group("Game.Student")]
	internal class ReserveClassroomSlot : ComponentAction<Student>
	{
		public override GoapResult Start(GoapAgent agent)
		{
			base.Start(agent);
			CachedComponent.ReserveClassroomSlot();
			return GoapResult.SUCCESS;
		}
	}

}
