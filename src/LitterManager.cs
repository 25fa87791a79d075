/*
 * Maps litter objects to Litter instances and passes each new instance the inspector-assigned task
 * manager, so it can register its cleaning task.
 */
using UniRx;
using UnityEngine;

namespace Game {
	class LitterManager : ObjectDataToClassMapper<Litter> {

		#region inspector
		[SerializeField]
		private TaskManager taskManager;
		#endregion

		#region gameobject
		protected override void Awake() {
			base.Awake();
			Assertion.AssertNotNull(taskManager);
		}

		protected override void InstanceAdded(Litter instance) {
			base.InstanceAdded(instance);
			instance.Init(taskManager);
		}
		#endregion
	}
}
