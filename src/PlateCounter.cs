/*
 * Counts the plates left on a plate counter object and queues a collect-dishes task once the count
 * reaches one stack. The check needs both ObjectData and the task manager. It runs on each count
 * change, from Init and from the ObjectData setter, so it fires whichever of them completes the
 * pair.
 */
using UnityEngine;
using Game;
using System;
using UniRx;

namespace Game {
	public class PlateCounter : ObjectDataClassAdapter {
		private static readonly Common.IntGameVariable PLATES_PER_STACK = new Common.IntGameVariable("KitchenSinkPlatesPerStack");

		private TaskManager taskManager;

		private ReactiveProperty<int> plateCount = new ReactiveProperty<int>();
		private Task collectDishTask;


		public PlateCounter() {
			plateCount.Subscribe(OnPlateCountChanged);
		}

		public void Init(TaskManager taskManager) {
			this.taskManager = taskManager;

			OnPlateCountChanged(plateCount.Value);
		}

		private void OnPlateCountChanged(int count) {
			if (ObjectData == null) {
				// Not yet initialized.
				return;
			}
			if (taskManager == null) {
				return;
			}

			if (count >= PLATES_PER_STACK.Value) {
				// A task is made only when none exists or the last one is done, so more plates
				// added while a task is pending create no duplicate.
				if (collectDishTask == null || collectDishTask.IsDone) {
					collectDishTask = new Task(ObjectData, ObjectData.GetRandomSlot(), TaskType.COLLECT_DISHES_FROM_PLATE_COUNTER);
					taskManager.Add(collectDishTask);
				}
			}
		}

		[Persist(10)]
		public int PlateCount {
			get { return plateCount.Value; }
			set { plateCount.Value = value; }
		}

		public void AddPlate() {
			plateCount.Value = plateCount.Value + 1;
		}

		public void TakePlates() {
			plateCount.Value = 0;
		}

		public override ObjectData ObjectData {
			get {
				return base.ObjectData;
			}
			set {
				base.ObjectData = value;

				OnPlateCountChanged(plateCount.Value);
			}
		}
	}
}
