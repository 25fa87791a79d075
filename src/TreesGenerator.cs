/*
 * Places a tree or bush at a grid position by dispatching ADD_OBJECT, choosing which one from a
 * noise value. Values up to treeModifier give a random tree, values up to bushModifier give a
 * bush, and higher values give nothing.
 */
using UnityEngine;
using Academia;
using Common;
using Common.Math;
using Common.Signal;

namespace Game
{
	class TreesGenerator : MonoBehaviour
	{
		static string[] TREES = {"Tree", "CoconutTree"};

		[SerializeField] float bushModifier = 0.3f;
		[SerializeField] float treeModifier = 0.05f;

		public void Generate(float perlinValue, IntVector2 minPos)
		{
			TileItemStaticData itemData = null;

			// With the defaults, 0.03 gives a tree, 0.2 gives a bush and 0.4 gives nothing.
			if (perlinValue <= treeModifier)
			{
				// generate a tree
				int treeId = Random.Range(0, TREES.Length);
				string treeName = TREES[treeId];
				itemData = TileUtils.ResolveStaticData(treeName);
			} else if (perlinValue <= bushModifier) {
				// generate bush
				itemData = TileUtils.ResolveStaticData("Bush");
			} else return;

			// Every tile under the item's footprint must exist and hold none of Floor, Trees,
			// Objects or Road; a single failing tile cancels the placement.
			TileGrid tileGrid = TileUtils.ResolveTileGrid();
			TileItemLayout itemLayout = itemData.Layout;
			for (int c = 0; c < itemLayout.Width; c++)
			{
				for (int r = 0; r < itemLayout.Height; r++)
				{
					Tile tileInArea = tileGrid.GetTile(minPos.x + c, minPos.y + r);

					if (tileInArea == null) return;
					if (tileInArea.Contains("Floor")) return;
					if (tileInArea.Contains("Trees")) return;
					if (tileInArea.Contains("Objects")) return;
					if (tileInArea.Contains("Road")) return;
				}
			}

			Signal signal = GameSignals.ADD_OBJECT;

			// The shared signal is cleared first so parameters from an earlier dispatch are not
			// carried over.
			signal.ClearParameters();
			signal.AddParameter("TileItemStaticData", itemData);
			signal.AddParameter("MinTilePosition", minPos);
			ObjectOrientation orientation = ObjectOrientation.DOWN;
			signal.AddParameter("Orientation", orientation);

			signal.Dispatch();
		}

		public float BushModifier {get{return bushModifier;}}
	}
}
