/*
 * Maps each kitchen sink object to a KitchenSink instance and registers it with an
 * ObjectTaskProcessor that makes wash-dishes tasks. A sink qualifies when ShouldCreateTask finds
 * any dirty plates. The processor is built in Awake, and Start runs its Process coroutine on the
 * fixed-update micro-coroutine loop.
 */
using Common.Math;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

namespace Game {
	internal class KitchenSinkManager : ObjectDataToClassMapper<KitchenSink> {
		[SerializeField]
		private TaskManager taskManager;

		private ObjectTaskProcessor<KitchenSink> taskProcessor;

		public KitchenSinkManager() {
		}

		protected override void Awake() {
			base.Awake();

			Assertion.AssertNotNull(taskManager);

			taskProcessor = new ObjectTaskProcessor<KitchenSink>(taskManager, TaskType.WASH_DISHES, ShouldCreateTask);
		}

		private void Start() {
			MainThreadDispatcher.StartFixedUpdateMicroCoroutine(taskProcessor.Process());
		}

		// Predicator for [ObjectTaskProcessor].
		private bool ShouldCreateTask(KitchenSink kitchenSink) {
			return kitchenSink.DirtyPlatesCount > 0;
		}

		protected override void InstanceAdded(KitchenSink instance) {
			base.InstanceAdded(instance);

			taskProcessor.Add(instance);
		}
		protected override void InstanceRemoved(KitchenSink instance) {
			base.InstanceRemoved(instance);

			taskProcessor.Remove(instance);
		}
	}
}
