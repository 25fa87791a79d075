/*
 * Drives a single cursor sprite that snaps to the terrain-grid cell under the mouse and records
 * that cell's coordinates. Show and hide can be called directly or arrive through the two game
 * signals registered in Awake. The owner calls MoveToMousePosition and chooses the valid or
 * invalid tint; Valid only reports the last choice made.
 */
using UnityEngine;
using TGS;
using Common;
using Common.Math;
using Common.Query;
using Common.Signal;

namespace Game {
	internal class TileSelector : AcademiaComponent {

		[SerializeField] SignalIntegrityHandler signalIntegrity;
		[SerializeField] string referenceCameraName;
		[SerializeField] Color validColor = ColorUtils.WHITE;
		[SerializeField] Color invalidColor = ColorUtils.WHITE;
		[SerializeField] SpriteRenderer view;

		TerrainGridSystem grid;
		Camera referenceCamera;
		Transform selfTransform;
		bool valid;
		IntVector2 currentPosition = new IntVector2();

		void Awake() {
            Assertion.AssertNotNull(signalIntegrity);
			Assertion.AssertNotNull(view);
			Assertion.AssertNotEmpty(referenceCameraName);

			// Finds the camera by object name; below, it maps the mouse's screen position into
			// world space.
			referenceCamera = UnityUtils.GetRequiredComponent<Camera>(referenceCameraName);
			selfTransform = transform;
			Hide();

            signalIntegrity.Add(GameSignals.SHOW_TILE_SELECTOR, ShowBySignal);
            signalIntegrity.Add(GameSignals.HIDE_TILE_SELECTOR, HideBySignal);
		}

        void ShowBySignal(ISignalParameters parameters) {
            Show();
        }

		public void Show() {
			view.gameObject.Activate();
		}

        void HideBySignal(ISignalParameters parameters) {
            Hide();
        }

		public void Hide() {
			view.gameObject.Deactivate();
		}

		public void MoveToMousePosition() {
			// The first call made without a grid only fetches it and returns without moving.
			if (grid == null) {
				grid = QuerySystem.Query<TerrainGridSystem>("GetTerrainGridSystem");
				return;
			}

			Vector3 mousePosition = referenceCamera.ScreenToWorldPoint(Input.mousePosition);
			mousePosition.z = 0f;

			Cell argumentCell = grid.CellGetAtPosition(mousePosition, true);
			// Off the grid the selector stays on its last cell and CurrentPosition is unchanged.
			if (argumentCell == null) {
				return;
			}

			int cellIndex = grid.CellGetIndex(argumentCell);
			selfTransform.position = grid.CellGetPosition(cellIndex);
			currentPosition.x = argumentCell.x;
			currentPosition.y = argumentCell.y;
		}

		public IntVector2 CurrentPosition {
			get {
				return currentPosition;
			}
		}

		public bool Valid {
			get {
				return valid;
			}
		}

		public void MarkAsValid() {
			valid = true;
			view.color = validColor;
		}

		public void MarkAsInvalid() {
			valid = false;
			view.color = invalidColor;
		}
	}
}
