/*
 * Holds the food stock of one refrigerator object and switches its view between full and empty
 * modes whenever the amount changes. The view is found in the ObjectData setter, so changes made
 * before that only update the count. Capacity comes from the StockPerFoodCrate game variable.
 */
using UnityEngine;
using UniRx;
using Game;

namespace Game {
	internal class Refrigerator : ObjectDataClassAdapter {
		private static readonly Common.IntGameVariable STOCK_PER_FOOD_CRATE = new Common.IntGameVariable("StockPerFoodCrate");

		private MultipleModeTileItemView view;

		private ReactiveProperty<int> contentAmount = new ReactiveProperty<int>();

		public Refrigerator() {
			contentAmount.Subscribe(value => {
				UpdateView();
			});
		}

		[Persist]
		public int ContentAmount {
			get { return contentAmount.Value; }
			set { contentAmount.Value = value; }
		}

		public void AddContent(int amount) {
			contentAmount.Value += amount;
		}

		public void RemoveContent(int amount) {
			// The assertion keeps removals from taking the amount below zero.
			Assertion.Assert(contentAmount.Value >= amount);
			contentAmount.Value -= amount;
		}

		public static int MAX_CONTENT {
			get { return STOCK_PER_FOOD_CRATE.Value; }
		}

		private void UpdateView() {
			if (view == null) {
				return;
			}

			// Any positive amount shows the full mode, not only a full crate.
			if (contentAmount.Value > 0) {
				view.SetMode("Full");
			} else {
				view.SetMode("Empty");
			}
		}

		public override ObjectData ObjectData {
			get {
				return base.ObjectData;
			}
			set {
				base.ObjectData = value;

				view = this.ObjectData.View as MultipleModeTileItemView;
				Assertion.AssertNotNull(view);

				UpdateView();
			}
		}


		public bool IsFull {
			get { return contentAmount.Value >= STOCK_PER_FOOD_CRATE.Value; }
		}


	}

}
