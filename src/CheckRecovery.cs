/*
 * Planner action that rolls a health check against the current condition value. On a pass it cures
 * the sickness, releases the clinic slot remembered under slotId, which this agent must hold, and
 * resets the body. It succeeds whether or not the roll passes.
 */
using UnityEngine;
using GoapBrain;
using Common;

namespace Game
{
	[Group("Game.Health")]
	public class CheckRecovery : ComponentAction<Health>
	{
		public NamedString slotId { get; set; }
		private Character character = null;

		public override GoapResult Start(GoapAgent agent)
		{
			base.Start(agent);

			// The Character is looked up once per action instance and reused on later runs.
			if(character == null)
			{
				character = agent.GetComponent<Character>();
			}

			if(CachedComponent.HealthCheck())
			{
				CachedComponent.RecoverFromSickness();
				CharacterSlot slot = character.GetRememberedSlot(slotId.Value);
				Assertion.AssertNotNull(slot);
				Assertion.Assert(slot.IsOccupiedBy(agent.gameObject));
				slot.Release(agent.gameObject);
				// Recover might change the body, so reset it
				character.ResetBody();
			}

			return GoapResult.SUCCESS;
		}
	}
}
