using UnityEngine;
using Game;
using UniRx;

namespace Game {
	/// <summary>
	/// Tracks a food counter's stock and plates and posts COOK and REFILL_PLATES tasks; it keeps no
	/// task manager until Init runs, so tasks start only after both ObjectData and Init are set.
	/// </summary>
	internal class FoodCounter : IObjectDataClass {

		private static readonly Common.IntGameVariable PLATES_PER_STACK = new Common.IntGameVariable("KitchenSinkPlatesPerStack");
		/// <summary>
		/// Computed lazily on first use because PLATES_PER_STACK is a game variable read at
		/// runtime; it stays zero-guarded, so a stack size below 4 gives 0 and is recomputed every
		/// call.
		/// </summary>
		private static int REFILL_PLATES_THRESHOLD = 0;

		private int objectId = -1;

		private ObjectData objectData;

		private MultipleModeTileItemView view;
		private TaskManager taskManager;

		private UniRx.ReactiveProperty<int> foodCount = new UniRx.ReactiveProperty<int>();
		private Task cookTask;

		private UniRx.ReactiveProperty<int> plateCount = new UniRx.ReactiveProperty<int>();
		private Task refillPlatesTask;
		private static Common.IntGameVariable STOCK_PER_FOOD_COUNTER = new Common.IntGameVariable("StockPerFoodCrate");

		public FoodCounter() {
			foodCount.Subscribe(OnFoodCountChanged);

			plateCount.Subscribe(OnPlateCountChanged);
			// Set after the subscriptions so the handler runs, but ObjectData is still null here,
			// so no task is posted yet.
			plateCount.Value = PLATES_PER_STACK.Value;
		}

		public FoodCounter(ObjectData objectData) : this() {
			ObjectData = objectData;
			objectId = objectData.ObjectId;
		}

		public void Init(TaskManager taskManager) {
			this.taskManager = taskManager;

			CheckCookTask(foodCount.Value);
		}

		public void Clear() {
			foodCount.Value = 0;
		}

		private void OnFoodCountChanged(int count) {
			CheckCookTask(count);
			UpdateModeView();
		}

		private void CheckCookTask(int count) {
			if (ObjectData == null) {
				// Not yet initialized.
				return;
			}
			if (taskManager == null) {
				// Not yet connected.
				return;
			}

			// A COOK task is kept open while five or fewer portions remain; only one is
			// outstanding at a time.
			if (count <= 5) {
				// Add a task to cook.
				if (cookTask == null) {
					cookTask = new Task(ObjectData, ObjectData.GetRandomSlot(), TaskType.COOK);
					taskManager.Add(cookTask);
				}
			}
			else {
				// Remove existing cook tasks
				if (cookTask != null) {
					// Make sure the referred task can no longer be claimed by any cook.
					// This corrects the issue where a cook acquired a task that eventually was removed by this method.
					// So, we can't even interrupt a cook and delete the task while the cook is heading-to the destination.
					// This issue fixes the state.
					cookTask.MarkAsDone();
				}
				// Cleared so the next drop to five or below posts a fresh task.
				cookTask = null;
			}
		}

		private void UpdateModeView() {
			if (view == null) {
				return;
			}

			if (foodCount.Value > 0) {
				view.SetMode("Full");
			} else {
				view.SetMode("Empty");
			}
		}

		private void OnPlateCountChanged(int count) {
			CheckRefillPlatesTask(count);
		}

		private void CheckRefillPlatesTask(int count) {
			if (ObjectData == null) {
				// Not yet initialized.
				return;
			}

			if (REFILL_PLATES_THRESHOLD <= 0) {
				// Set the [REFILL_PLATES_THRESHOLD] to 30% of PLATES_PER_STACK
				REFILL_PLATES_THRESHOLD = (int)(PLATES_PER_STACK.Value * 0.3f);
			}

			if (count <= REFILL_PLATES_THRESHOLD) {
				// Add a REFILL_PLATES task if the current one has been done.
				if (refillPlatesTask == null || refillPlatesTask.IsDone) {
					refillPlatesTask = new Task(ObjectData, ObjectData.GetRandomSlot(), TaskType.REFILL_PLATES);
					taskManager.Add(refillPlatesTask);
				}
			}
			else {
				// Forgetting the task here does not mark it done; a cook who already claimed it
				// can still carry it out.
				refillPlatesTask = null;
			}
		}

		[Persist]
		public int ObjectId {
			get { return objectId; }
			set { objectId = value; }
		}

		[Persist]
		public int FoodCount {
			get { return foodCount.Value; }
			set { foodCount.Value = value; }
		}

		public bool IsEmpty {
			get { return foodCount.Value <= 0; }
		}

		public ObjectData ObjectData {
			get { return objectData; }
			set {
				// objectId is -1 for fresh instances; a loaded instance must be bound to the
				// object it was saved for.
				if (objectId >= 0) {
					// This instance was created from a saved data.
					Assertion.Assert(value.ObjectId == objectId);
				}

				objectData = value;
				view = this.ObjectData.View as MultipleModeTileItemView;
				Assertion.AssertNotNull(view);

				// Replays both handlers so the view and any needed tasks catch up with counts that
				// were set before ObjectData existed.
				OnFoodCountChanged(foodCount.Value);
				OnPlateCountChanged(plateCount.Value);
			}
		}

		/// <summary>
		/// Defaults to 10 when the saved data has no value.
		/// </summary>
		[Persist(10)]
		public int PlateCount {
			get { return plateCount.Value; }
			set { plateCount.Value = value; }
		}

		public void AddPlates(int amount) {
			plateCount.Value += amount;
		}
		public void RemovePlate(int amount) {
			plateCount.Value -= amount;
		}

		public void AddFood(int amount) {
			foodCount.Value += amount;
		}

		/// <summary>
		/// Each portion served also uses up one plate, so the plate count can drop below zero if no
		/// refill arrives.
		/// </summary>
		public void TakeFood() {
			Assertion.Assert(foodCount.Value > 0);

			foodCount.Value--;

			// Companion side effect
			plateCount.Value--;
		}

		public bool IsFull {
			get { return foodCount.Value >= STOCK_PER_FOOD_COUNTER.Value; }
		}
	}

}
