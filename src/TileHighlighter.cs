/*
 * Positions one pooled tile sprite on the terrain grid and tints it to show whether the spot is
 * valid. A SwarmItem on the same object handles its reuse, so Recycle hands it back, and Awake
 * hides the sprite before first use. The grid is looked up lazily. MoveTo snaps the transform to a
 * cell's center, while SetPosition places it at any world point. Besides the highlight sprite
 * there is a separate character-slot sprite that is shown and hidden on its own.
 */
using UnityEngine;
using TGS;
using Common;
using Common.Math;
using Common.Query;

namespace Game {
    [RequireComponent(typeof(SwarmItem))]
	internal class TileHighlighter : AcademiaComponent {

		[SerializeField] Color validColor = ColorUtils.WHITE;
		[SerializeField] Color invalidColor = ColorUtils.WHITE;
		[SerializeField] SpriteRenderer view;
		/// <summary>
		/// Grid coordinates recorded by the owner through SetLayoutPosition; nothing here derives
		/// them from the current cell.
		/// </summary>
		IntVector2 layoutPosition = new IntVector2();
        [SerializeField]
        SpriteRenderer characterSlotView;

		TerrainGridSystem grid;
		Transform selfTransform;
		Cell currentCell;
		bool valid;
		SwarmItem swarm;
        /// <summary>
        /// This tile's tile flag.
        /// See TileLayers for flag constants.
        /// </summary>
        int tileFlag;

		void Awake() {
			Assertion.AssertNotNull(view);
            Assertion.AssertNotNull(characterSlotView);

            HideTile();
			selfTransform = transform;
			swarm = GetComponent<SwarmItem>();
            Assertion.AssertNotNull(swarm);
		}

		void Start() {
			grid = QuerySystem.Query<TerrainGridSystem>("GetTerrainGridSystem");
		}

        /// <summary>
        /// Initializes this tile with the specified tile flag.
        /// </summary>
        /// <param name="tileFlag">A tile flag descriptor. Use TileLayers class for numeric flag constants.</param>
        public void Init(int tileFlag) {
            this.tileFlag = tileFlag;
        }

		public void MarkAsValid() {
			valid = true;
			view.color = validColor;
		}

		public void MarkAsInvalid() {
			valid = false;
			view.color = invalidColor;
		}

		public void MoveTo(Vector3 position) {
			// If Start has not yet found the grid, this call only fetches it and returns without
			// moving, so the tile moves from the next call on.
			if (grid == null) {
				grid = QuerySystem.Query<TerrainGridSystem>("GetTerrainGridSystem");
				return;
			}

			// Depth is dropped before the cell lookup.
			position.z = 0f;
			Cell argumentCell = grid.CellGetAtPosition(position, true);
			currentCell = argumentCell;
			int cellIndex = grid.CellGetIndex(argumentCell);
			selfTransform.position = currentCell.CenterWorldPosition;
		}

		public void MoveTo(int x, int y) {
			if (grid == null) {
				grid = QuerySystem.Query<TerrainGridSystem>("GetTerrainGridSystem");
				return;
			}

			currentCell = grid.GetCellAt(x, y);
			selfTransform.position = currentCell.CenterWorldPosition;
		}

		public void SetPosition(Vector3 position) {
			selfTransform.position = position;
		}

		public void ShowTile() {
			view.gameObject.Activate();
		}

		public void HideTile() {
			view.gameObject.Deactivate();
		}

		/// <summary>
		/// Replaces only the valid tint; the sprite keeps its current color until MarkAsValid is
		/// next called, as ZoneSelector.ShowTile does right after this.
		/// </summary>
		public void SetColor(Color color) {
			validColor = color;
		}

		public Cell CurrentCell {
			get {
				return currentCell;
			}
		}

		public bool Valid {
			get {
				return valid;
			}
		}

		public IntVector2 LayoutPosition {
			get {
				return layoutPosition;
			}
		}

		public int TileFlag {
			get {
				return tileFlag;
			}
		}

		public void SetLayoutPosition(int x, int y) {
			layoutPosition.Set(x, y);
		}

		public void Recycle() {
			swarm.Recycle();
		}

        public void ShowCharacterSlot() {
            characterSlotView.gameObject.Activate();
        }

        public void HideCharacterSlot() {
            characterSlotView.gameObject.Deactivate();
        }
	}

}
