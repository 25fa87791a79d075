/*
 * GOAP action for a nurse that marks the Health of her current task's target as medicated, and
 * fails when she has no task.
 */
using UnityEngine;

namespace Game
{
	[Common.Group("Game.Nurse")]
	public class MedicatePatient : GoapBrain.ComponentAction<Nurse>
	{
		Health health;
		public MedicatePatient()
		{
		}

		public override GoapBrain.GoapResult Start(GoapBrain.GoapAgent agent)
		{
			base.Start(agent);

			if(!CachedComponent.TaskDoer.HasTask){
				return GoapBrain.GoapResult.FAILED;
			}

			GameObject taskTarget = CachedComponent.TaskDoer.Task.TargetObject;
			// The Health lookup is cached and repeated only when the task target changes.
			if(health == null || health.gameObject != taskTarget){
				health = taskTarget.GetComponent<Health>();
				Assertion.AssertNotNull(health);
			}

			health.MarkAsMedicated();

			return GoapBrain.GoapResult.SUCCESS;
		}
	}
}
