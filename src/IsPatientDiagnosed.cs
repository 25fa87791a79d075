/*
 * Condition that holds when the target of the nurse's current task has been diagnosed, and is
 * false when she has no task.
 */
using UnityEngine;

namespace Game
{
	[Common.Group("Game.Nurse")]
	public class IsPatientDiagnosed : GoapBrain.ComponentConditionResolver<Nurse>
	{
		Health health;
		TaskDoer taskDoer;

		public IsPatientDiagnosed()
		{
		}

		protected override bool Resolve(GoapBrain.GoapAgent agent)
		{
			base.Resolve(agent);

			// The TaskDoer is cached once; the Health is looked up again only when the target
			// object changes.
			if(taskDoer == null){
				taskDoer = CachedComponent.TaskDoer;
			}
			if(!taskDoer.HasTask){
				return false;
			}

			GameObject taskTarget = CachedComponent.TaskDoer.Task.TargetObject;
			if(health == null || health.gameObject != taskTarget){
				health = taskTarget.GetComponent<Health>();
				Assertion.AssertNotNull(health);
			}

			return health.Diagnosed;
		}
	}
}
