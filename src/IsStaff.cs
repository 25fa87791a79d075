/*
 * Planner condition that is true when the agent has a Staff component. The lookup runs once, and
 * its result is cached even when it is null.
 */
using Common;
using GoapBrain;

using UnityEngine;

namespace Game
{

	[Group("Game.Staff")]
	public class IsStaff : ConditionResolver
	{
		private bool resolved;
		private Staff staff;

		protected override bool Resolve(GoapAgent agent)
		{
			if (!resolved)
			{
				staff = agent.GetComponent<Staff>();
				resolved = true;
			}

			return staff != null;
		}

	}

}
