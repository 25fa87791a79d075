/*
 * Maps plate counter objects to PlateCounter instances and passes each new instance the serialized
 * task manager. Awake asserts that the task manager is assigned.
 */
using Common.Math;
using UnityEngine;
using UniRx;

namespace Game {
	internal class PlateCounterManager : ObjectDataToClassMapper<PlateCounter> {
		[SerializeField]
		private TaskManager taskManager;

		public PlateCounterManager() {
		}

		protected override void Awake() {
			base.Awake();

			Assertion.AssertNotNull(taskManager);
		}

		protected override void InstanceAdded(PlateCounter instance) {
			base.InstanceAdded(instance);
			instance.Init(taskManager);
		}
	}
}
