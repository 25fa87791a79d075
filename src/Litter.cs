/*
 * Adapter for a litter object on a tile, keeping a reactive litter count. Each change to the count
 * sets the object's clean-up task priority and switches its view to a level mode. The count
 * becomes 1 in the constructor, before any task or view exists, so OnChange only touches those
 * once they are supplied. Init and the ObjectData setter supply them, and each applies the current
 * count. Levels run from 1 to 4, with LitterCountPerLevel units per level.
 */
using System;
using Common;
using Common.Query;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Game {
	class Litter : ObjectDataClassAdapter {
		private static readonly FloatGameVariable LITTER_COUNT_PER_LEVEL = new FloatGameVariable("LitterCountPerLevel");

		#region data
		private MultipleModeTileItemView view;
		private TaskManager taskManager;
		private Task task;
		private ReactiveProperty<int> litterCount = new ReactiveProperty<int>();
		public const string LITTER = "Litter";
		#endregion
		public Litter() {
			// Subscribing before the count is set means OnChange also runs for the initial value,
			// while task and view are still null.
			litterCount.Subscribe(OnChange);
			litterCount.Value = 1;
		}

		public void Init(TaskManager taskManager) {
			this.taskManager = taskManager;
			task = new Task(ObjectData, TaskType.CLEAN_LITTER);
			// The task priority equals the litter count.
			task.Priority = litterCount.Value;
			this.taskManager.Add(task);
		}

		private void OnChange(int count) {
			if(task != null) {
				// The priority follows the count, and the manager is asked to reorder the task
				// after every change.
				task.Priority = count;
				taskManager.Reorder(task);
			}

			UpdateView();
		}

		private void UpdateView() {
			if(view == null) {
				return;
			}
			// Mode names run from Level1 to Level4.
			view.SetMode("Level" + Level);
		}

		public int Level {
			get {
				int level = ResolveLevel(litterCount.Value);
				return Mathf.Clamp(level, 1, 4);
			}
		}

		public static int ResolveLevel(int litterCount) {
			// Count divided by the per-level amount, rounded up and clamped: with 3 per level, a
			// count of 7 gives ceil(2.33) = 3, and a count of 20 gives 4.
			int level = Mathf.CeilToInt(litterCount / LITTER_COUNT_PER_LEVEL.Value);
			return Mathf.Clamp(level, 1, 4);
		}

		public static int MaxLitterCount {
			get {
				// Four levels' worth of litter, truncated to an int: 2.5 per level gives 10.
				return (int)(LITTER_COUNT_PER_LEVEL.Value * 4f);
			}
		}

		[Persist]
		public int Count {
			get {
				return litterCount.Value;
			}
			set {
				litterCount.Value = value;
			}
		}

		public void Increment() {
			litterCount.Value = litterCount.Value + 1;
		}

		public void Add(int amount) {
			litterCount.Value = litterCount.Value + amount;
		}

		public void SetCount(int amount) {
			litterCount.Value = amount;
		}

		public override ObjectData ObjectData {
			get {
				return base.ObjectData;
			}
			set {
				base.ObjectData = value;
				// Setting ObjectData looks up the view and immediately applies the current count.
				view = ObjectData.View.GetComponent<MultipleModeTileItemView>();
				Assertion.AssertNotNull(view);
				OnChange(litterCount.Value);
			}
		}

		/// <summary>
		/// A tile accepts litter when it exists, has no physical blocker, and its Items slot is
		/// empty or already holds litter.
		/// </summary>
		public static bool CanBeLittered(Tile tile) {
			if(tile == null || tile.HasPhysicalBlocker) {
				return false;
			}
			TileItem item = tile.GetItem("Items");

			if(item == null) {
				return true;
			}

			return item.Data.Id == LITTER;
		}
	}
}
