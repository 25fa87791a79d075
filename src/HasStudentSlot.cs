/*
 * Planner condition that returns whether the student holds a slot, and logs that answer with the
 * object's name when the agent is in debug mode.
 */
using Common;
using GoapBrain;

using UnityEngine;

namespace Game
{

	[Group("Game.Student")]
	internal class HasStudentSlot : ComponentConditionResolver<Student>
	{
		protected override bool Resolve(GoapAgent agent)
		{
			base.Resolve(agent);

			if(agent.IsDebug)
			{
				Debug.Log("HasStudentSlot: " + agent.gameObject.name + ": " + CachedComponent.HasSlot);
			}

			return CachedComponent.HasSlot;
		}
	}

}
