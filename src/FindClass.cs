/*
 * Planner action that asks for a class for a student without one by dispatching the assign-class
 * signal with the student. It reports success whether or not a class was given.
 */
using Common;
using GoapBrain;

using Common.Signal;

namespace Game
{

	[Group("Game.Student")]
	public class FindClass : ComponentAction<Student>
	{
		public override GoapResult Start(GoapAgent agent)
		{
			base.Start(agent);

			if(!CachedComponent.HasClass)
			{
				Signal assignClass = GameSignals.ASSIGN_CLASS;
				assignClass.ClearParameters();
				assignClass.AddParameter("Student", CachedComponent);
				assignClass.Dispatch();
			}

			return GoapResult.SUCCESS;
		}
	}

}
