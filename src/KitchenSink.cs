/*
 * Holds the dirty and clean plate counts of one sink object and draws each count on four pile
 * subviews, using full stacks plus one partial pile for the remainder. The reactive counts redraw
 * the piles on every change, but only after ObjectData has been set, because that setter looks up
 * the subviews and the wash particle effect; StartWash and StopWash rely on that setup too.
 */
using UnityEngine;
using UniRx;
using Common.Math;

namespace Game {
	[System.Serializable]
	internal class KitchenSink : ObjectDataClassAdapter {
		private static readonly Common.IntGameVariable PLATES_PER_STACK = new Common.IntGameVariable("KitchenSinkPlatesPerStack");

		private const int PILE_COUNT = 4;	// Four piles of plates

		public const string PLATE = "Plate";
		public const string PLATE_DIRTY = "PlateDirty";

		private ObjectSubview objectSubview;
		private ObjectSubview.Subview[] dirtyPlatesPile;
		private ObjectSubview.Subview[] cleanPlatesPile;
		private ParticleEffectSubview washEffect;

		[SerializeField]
		private ReactiveProperty<int> dirtyPlatesCount = new ReactiveProperty<int>();
		[SerializeField]
		private ReactiveProperty<int> cleanPlatesCount = new ReactiveProperty<int>();

		public KitchenSink() {
			dirtyPlatesCount.Subscribe(UpdateDirtyPlatesView);
			cleanPlatesCount.Subscribe(UpdateCleanPlatesView);
		}

		public static int MAX_PLATES {
			get {
				return PILE_COUNT * PLATES_PER_STACK.Value;
			}
		}

		public bool IsFull {
			get {
				// Either count reaching four full stacks makes the sink full; for example, with 10
				// plates per stack that is 40.
				return (dirtyPlatesCount.Value >= MAX_PLATES) || (cleanPlatesCount.Value >= MAX_PLATES);
			}
		}

		public static int MAX_DIRTY_PLATES {
			get {
				// Dirty plates may go half again past the drawn capacity: with 10 per stack,
				// MAX_PLATES is 40 and this is 60.
				return (int)(MAX_PLATES * 1.5f);
			}
		}

		public void AddDirtyPlates(int amount) {
			dirtyPlatesCount.Value += amount;

			// The clamp runs after the add, so subscribers first see the over-limit value and then
			// the clamped one.
			if (dirtyPlatesCount.Value > MAX_DIRTY_PLATES) {
				// The number of dirty plates must not exceed [MAX_DIRTY_PLATES].
				dirtyPlatesCount.Value = MAX_DIRTY_PLATES;
			}
		}
		public void RemoveDirtyPlates(int amount) {
			dirtyPlatesCount.Value -= amount;
		}

		public void AddCleanPlates(int amount) {
			cleanPlatesCount.Value += amount;
		}
		public void RemoveCleanPlates(int amount) {
			cleanPlatesCount.Value -= amount;
		}

		private void UpdateDirtyPlatesView(int plateCount) {
			if (dirtyPlatesPile == null) {
				// This instance was not initialized yet.
				return;
			}

			UpdatePlatesPileView(dirtyPlatesPile, plateCount, PLATE_DIRTY);
		}
		private void UpdateCleanPlatesView(int plateCount) {
			if (cleanPlatesPile == null) {
				// This instance was not initialized yet.
				return;
			}

			UpdatePlatesPileView(cleanPlatesPile, plateCount, PLATE);
		}

		private void UpdatePlatesPileView(ObjectSubview.Subview[] piles, int plateCount, string plateItem) {
			for (int i = 0; i < piles.Length; i++) {
				piles[i].Hide();
			}

			// A plate-pile contains up to [PLATES_PER_STACK].
			int plateStackFull = plateCount / PLATES_PER_STACK.Value;
			for (int i = 0 ; i < plateStackFull ; i++) {
				// With more full stacks than piles, the method returns here and draws no remnant.
				if (i >= PILE_COUNT) {
					// No more sparse area to display a plate.
					return;
				}

				// [plateItem] should be [PLATE] or [PLATE_DIRTY] and any of them should be retrieved
				// with a complete-pile.
				piles[i].Show(ObjectData.Orientation, plateItem + "10");
			}

			int plateRemnant = plateCount - (plateStackFull * PLATES_PER_STACK.Value);
			
			if (plateRemnant == 0) {
				// No more plate to show
				return;
			}

			// The remnant goes on the pile after the last full one, capped at the last pile.
			int pileIndex = Mathf.Min(plateStackFull, PILE_COUNT - 1);
			piles[pileIndex].Show(ObjectData.Orientation, ResolvePlateSprite(plateRemnant, plateItem));
		}

		public static string ResolvePlateSprite(int plateCount, string plateItem) {
			// With 10 per stack, 8 or 9 plates use the full sprite. Half is 5, so 3 to 7 plates
			// use the "5" sprite, and 1 or 2 plates use the bare item name.
			if (plateCount >= PLATES_PER_STACK.Value - 2) {
				// 9/10
				return plateItem + "10";
			}

			// The shift halves by integer division, so an odd stack size rounds down.
			int halfPlates = PLATES_PER_STACK.Value >> 1;	// Devide by 2.
			if (plateCount >= halfPlates - 2) {
				// nearly 1/2
				return plateItem + "5";
			}

			// small pile
			return plateItem;
		}

		public void StartWash() {
			washEffect.Play();
		}
		public void StopWash() {
			washEffect.Stop();
		}

		public override ObjectData ObjectData {
			get {
				return base.ObjectData;
			}
			set {
				base.ObjectData = value;

				// The subviews can be looked up only once object data with a view is attached. The
				// two updates then draw counts that were set earlier, for example by loading.
				objectSubview = ObjectData.View.GetComponent<ObjectSubview>();
				Assertion.AssertNotNull(objectSubview);
				CacheSubviews();

				UpdateDirtyPlatesView(DirtyPlatesCount);
				UpdateCleanPlatesView(CleanPlatesCount);
			}
		}

		[Persist]
		public int DirtyPlatesCount {
			get { return dirtyPlatesCount.Value; }
			set { dirtyPlatesCount.Value = value; }
		}

		[Persist]
		public int CleanPlatesCount {
			get { return cleanPlatesCount.Value; }
			set { cleanPlatesCount.Value = value; }
		}


		private void CacheSubviews() {
			dirtyPlatesPile = new ObjectSubview.Subview[PILE_COUNT];
			for (int i = 0; i < PILE_COUNT; i++) {
				// Dirty0, Dirty1, ...
				dirtyPlatesPile[i] = objectSubview.GetSubviewByName("Dirty" + i);
				Assertion.AssertNotNull(dirtyPlatesPile[i]);
			}

			cleanPlatesPile = new ObjectSubview.Subview[PILE_COUNT];
			for (int i = 0; i < PILE_COUNT; i++) {
				// Clean0, Clean1, ...
				cleanPlatesPile[i] = objectSubview.GetSubviewByName("Clean" + i);
				Assertion.AssertNotNull(cleanPlatesPile[i]);
			}

			var particleEffectCollection = ObjectData.View.GetComponent<ParticleEffectSubviewCollection>();
			Assertion.AssertNotNull(particleEffectCollection);

			washEffect = particleEffectCollection.Get("KitchenSinkWash");
			Assertion.AssertNotNull(washEffect);
			washEffect.SetOrientation(ObjectData.Orientation);
		}
	}
}
