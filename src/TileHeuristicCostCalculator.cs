/*
 * Shared heuristic for tile paths. It counts min(dx, dy) diagonal steps at 14 each and the
 * remaining straight steps at 10 each; for example, dx 5 and dy 2 give 14 * 2 + 10 * 3 = 58.
 */
using System;
using JalnoRix.AStar;

namespace Game
{
	internal class TileHeuristicCostCalculator : HeuristicCostCalculator<Tile>
	{
		private static readonly TileHeuristicCostCalculator ONLY_INSTANCE = new TileHeuristicCostCalculator();

		private TileHeuristicCostCalculator()
		{
		}

		public float ComputeCost(Tile start, Tile goal)
		{
			var startCell = start.Cell;
			var goalCell = goal.Cell;

			float dx = Math.Abs(startCell.x - goalCell.x);
			float dy = Math.Abs(startCell.y - goalCell.y);
			if (dx > dy)
			{
				return 14 * dy + 10 * (dx - dy);
			}
			return 14 * dx + 10 * (dy - dx);
		}

		public static TileHeuristicCostCalculator GetInstance()
		{
			return ONLY_INSTANCE;
		}
	}
}
