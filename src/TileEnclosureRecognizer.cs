/*
 * Decides whether a tile might close off an area. The tile must be a divider under the strategy
 * and have at least two divider tiles among its eight neighbours.
 */
using Common.Math;

namespace Game
{
	public class TileEnclosureRecognizer
	{
		private TileGrid grid;
		private readonly ITileLabelingStrategy strategy;

		public TileEnclosureRecognizer(ITileLabelingStrategy strategy)
		{
			this.strategy = strategy;
		}

		public bool HasEnclosure(Tile startTile)
		{
			if (!strategy.IsDivider(startTile))
			{
				return false;
			}
			grid = startTile.Grid;
			return IsEnclosurePossible(startTile);
		}

		/// <summary>
		/// Diagonal neighbours count as well, and the loop stops at the second divider it finds.
		/// Off-grid positions are skipped, so an edge tile next to one divider returns false.
		/// </summary>
		private bool IsEnclosurePossible(Tile tile)
		{
			var tilePos = tile.Position;
			int count = 0;
			for (int y = -1; y <= 1; y++)
			{
				for (int x = -1; x <= 1; x++)
				{
					if (x == 0 && y == 0)
					{
						continue;
					}
					var otherTile = grid.GetTile(tilePos.x + x, tilePos.y + y);
					if (otherTile == null)
					{
						continue;
					}
					if (strategy.IsDivider(otherTile))
					{
						count++;
						if (count >= 2)
						{
							return true;
						}
					}
				}
			}
			return false;
		}
	}
}
