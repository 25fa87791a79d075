/*
 * Action that sets the agent's Schedule in-school flag and then succeeds at once, after base
 * resolves the component.
 */
using Common;
using GoapBrain;
using UnityEngine;

namespace Game
{
	[Group("Game.Schedule")]
	internal class MarkAsInSchool : ComponentAction<Schedule>
	{
		public override GoapResult Start(GoapAgent agent)
		{
			// Resolves the components in the agent
			base.Start(agent);

			CachedComponent.MarkAsInSchool();

			return GoapResult.SUCCESS;
		}
	}
}
