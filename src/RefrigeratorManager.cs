/*
 * Maps refrigerator objects to Refrigerator instances and registers each with an
 * ObjectTaskProcessor that makes fill-refrigerator tasks for those that pass IsEmpty. Start runs
 * its Process coroutine on the per-frame update loop, unlike the sink processor, which uses the
 * fixed-update loop.
 */
using Common.Math;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Game;

namespace Game {
	internal class RefrigeratorManager : ObjectDataToClassMapper<Refrigerator> {
		[SerializeField]
		private TaskManager taskManager;

		private ObjectTaskProcessor<Refrigerator> taskProcessor;

		public RefrigeratorManager() {
		}

		protected override void Awake() {
			base.Awake();

			Assertion.AssertNotNull(taskManager);

			taskProcessor = new ObjectTaskProcessor<Refrigerator>(taskManager, TaskType.FILL_REFRIGERATOR, IsEmpty);
		}

		private bool IsEmpty(Refrigerator refrigerator) {
			// Zero or any negative amount counts as empty.
			return refrigerator.ContentAmount <= 0;
		}

		private void Start() {
			MainThreadDispatcher.StartUpdateMicroCoroutine(taskProcessor.Process());
		}

		protected override void InstanceAdded(Refrigerator instance) {
			base.InstanceAdded(instance);

			taskProcessor.Add(instance);
		}
		protected override void InstanceRemoved(Refrigerator instance) {
			base.InstanceRemoved(instance);

			taskProcessor.Remove(instance);
		}
	}
}
