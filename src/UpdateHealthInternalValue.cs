/*
 * Planner action that applies the configured health recovery step to the agent's Health; agents
 * without Health are skipped but still succeed.
 */
using UnityEngine;
using GoapBrain;
using Common;

namespace Game
{
	[Group("Game.Health")]
	public class UpdateHealthInternalValue : GoapAtomAction
	{
		private Health health = null;

		public override GoapResult Start(GoapAgent agent)
		{
			if(health == null)
			{
				health = agent.GetComponent<Health>();
				if(health == null)
				{
					return GoapResult.SUCCESS;
				}
			}

			health.UpdateInternalValue();
			return GoapResult.SUCCESS;
		}
	}
}
