/*
 * Holds inspector references to a cell prefab, a grid root and grid dimensions, with no behavior.
 */
using Game;
using Gamelogic;
using Gamelogic.Extensions;
using Gamelogic.Grids2;
using UnityEngine;
using Random = UnityEngine.Random;


public class TestGridsPro : GLMonoBehaviour {
	[SerializeField]
	private SpriteCell cellPrefab;
	
	[SerializeField]
	private GameObject gridRoot;

	[SerializeField]
	private InspectableGridPoint2 gridDimensions;
}
