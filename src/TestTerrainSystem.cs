/*
 * On each left mouse release, converts the pointer to a world point, picks the terrain grid cell
 * at that point, and logs the cell's column and row.
 */
using UnityEngine;
using TGS;

public class TestTerrainSystem : MonoBehaviour {
	[SerializeField]
	private TerrainGridSystem grid;

	[SerializeField]
	private Camera referenceCamera;

	private void Awake() {
		Assertion.AssertNotNull(grid);
		Assertion.AssertNotNull(referenceCamera);
	}

	private void Update() {
		if(Input.GetMouseButtonUp(0)) {
			var mousePosition = referenceCamera.ScreenToWorldPoint(Input.mousePosition);
			// Zeroing z drops the camera depth from the converted point before the cell lookup.
			mousePosition.z = 0;
			var pickedCell = grid.CellGetAtPosition(mousePosition, true);
			Debug.Log(pickedCell.column+", "+pickedCell.row);
		}
	}
}
