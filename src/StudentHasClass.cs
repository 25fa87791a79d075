/*
 * Planner condition that reports whether the agent's student has been assigned a class.
 */
using Common;
using GoapBrain;

namespace Game
{

	[Group("Game.Student")]
	internal class StudentHasClass : ComponentConditionResolver<Student>
	{
		protected override bool Resolve(GoapAgent agent)
		{
			base.Resolve(agent);
			return CachedComponent.HasClass;
		}
	}

}
