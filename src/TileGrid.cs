/*
 * Builds the tile graph from the terrain grid. In Start, it creates one Tile per cell in cell-list
 * order and adds each to the A* graph, keeping the returned handle. A second pass links each tile
 * to its in-grid neighbours with TileLink paths. GetTile reads the list as row-major, so cell
 * index y * columnCount + x must match that order. World-position lookup uses bounds taken from
 * the first and last tiles and the size of tile 0. ResolvePath sends direct goals to a jump point
 * search and goal identifiers to A*.
 */
using System;
using UnityEngine;
using Common.Query;
using JalnoRix.AStar;
using Common.Math;
using Common;

namespace Game
{
	public class TileGrid : AcademiaComponent
	{
		private TGS.TerrainGridSystem tgs;
		/// <summary>
		/// The index in this list equals the terrain-grid cell index, which ResolveTile relies on.
		/// </summary>
		private Common.Utils.SimpleList<Tile> tiles = new Common.Utils.SimpleList<Tile>();
		private AStar<Tile> astar = new AStar<Tile>();
		private JumpPointSearchResolution pathSearch = new JumpPointSearchResolution();
		private Vector3 minGridPosition;
		private Vector3 maxGridPosition;

		private void Awake()
		{
			tgs = QuerySystem.Query<TGS.TerrainGridSystem>("GetTerrainGridSystem");
		}

		private void Start()
		{
			int c = tgs.cells.Count;
			for (int i = 0; i < c; i++)
			{
				TGS.Cell cell = tgs.cells[i];
				var tile = new Tile(this, cell);
				tile.Handle = astar.Add(tile);
				tiles.Add(tile);
			}
			// Linking needs every handle to exist already, so neighbours are wired in a separate
			// pass after all tiles are created.
			Assertion.Assert(c == tiles.Count);

			for (int x = 0; x < tgs.columnCount; x++)
			{
				for (int y = 0; y < tgs.rowCount; y++)
				{
					PrepareNeighbors(x, y);
				}
			}
			// Uses the first tile's bottom-left corner and the last tile's top-right corner as the
			// world bounds.
			minGridPosition = tiles[0].Cell.BottomLeftWorldPosition;
			maxGridPosition = tiles[tiles.Count - 1].Cell.TopRightWorldPosition;
		}

		public Tile ResolveTile(TGS.Cell cell)
		{
			int index = tgs.CellGetIndex(cell);
			if (index < 0)
			{
				return null;
			}
			return tiles[index];
		}

		private void PrepareNeighbors(int x, int y)
		{
			var tile = GetTile(x, y);
			IntVector2 neighbor = new IntVector2();
			// North-west
			neighbor.x = x - 1;
			neighbor.y = y + 1;
			AddNeighbor(tile, neighbor);
			// North
			neighbor.x = x;
			neighbor.y = y + 1;
			AddNeighbor(tile, neighbor);
			// North-east
			neighbor.x = x + 1;
			neighbor.y = y + 1;
			AddNeighbor(tile, neighbor);
			// West
			neighbor.x = x - 1;
			neighbor.y = y;
			AddNeighbor(tile, neighbor);
			// East
			neighbor.x = x + 1;
			neighbor.y = y;
			AddNeighbor(tile, neighbor);
			// South-west
			neighbor.x = x - 1;
			neighbor.y = y - 1;
			AddNeighbor(tile, neighbor);
			// South
			neighbor.x = x;
			neighbor.y = y - 1;
			AddNeighbor(tile, neighbor);
			// South-east
			neighbor.x = x + 1;
			neighbor.y = y - 1;
			AddNeighbor(tile, neighbor);
		}

		public Tile GetTile(IntVector2 tilePos)
		{
			return GetTile(tilePos.x, tilePos.y);
		}

		/// <summary>
		/// Coordinates outside the grid return null. For example, with 10 columns, (3, 2) maps to
		/// index 2 * 10 + 3 = 23.
		/// </summary>
		public Tile GetTile(int x, int y)
		{
			if (x < 0 || x >= ColumnCount)
			{
				return null;
			}
			if (y < 0 || y >= RowCount)
			{
				return null;
			}
			int index = y * ColumnCount + x;

			return tiles[index];
		}

		/// <summary>
		/// Off-grid positions are skipped, so a corner tile gets 3 links, an edge tile 5, and an
		/// interior tile 8.
		/// </summary>
		private void AddNeighbor(Tile tile, IntVector2 neighborPos)
		{
			if (neighborPos.x < 0 || neighborPos.x >= tgs.columnCount)
			{
				return;
			}
			if (neighborPos.y < 0 || neighborPos.y >= tgs.rowCount)
			{
				return;
			}

			var neighborTile = GetTile(neighborPos.x, neighborPos.y);
			Assertion.Assert(tile != neighborTile);
			// Adds a link in one direction only. The reverse link is added when the neighbour's
			// own turn comes in the Start loop.
			tile.Handle.AddPath(neighborTile.Handle, new TileLink(tile, neighborTile));
		}

		public Tile ResolveTileAtWorld(Vector3 position)
		{
			if (tiles.Count == 0)
			{
				return null;
			}
			if (position.x < minGridPosition.x || position.x > maxGridPosition.x)
			{
				return null;
			}
			if (position.y < minGridPosition.y || position.y > maxGridPosition.y)
			{
				return null;
			}
			// Truncates toward zero. With minGridPosition.x 0 and a width of 2, x = 5 gives column
			// 2. A point exactly on the max edge gives column ColumnCount, which GetTile turns
			// into null.
			int col = (int) ((position.x - minGridPosition.x) / TileWorldWidth);
			int row = (int) ((position.y - minGridPosition.y) / TileWorldHeight);

			return GetTile(col, row);
		}

		public void ResolvePath(AStarPath<Tile> path, Tile start, Tile destination, Reachability<Tile> reachability, bool checkConnectionLabel = true)
		{
			// The single pathSearch instance is set up again on every call and writes its result
			// into the caller's path.
			pathSearch.Init(start.Handle, destination.Handle, TileHeuristicCostCalculator.GetInstance(), reachability, checkConnectionLabel);
			pathSearch.Execute(path);
		}

		public void ResolvePath(AStarPath<Tile> path, Tile start, GoalIdentifier<Tile> goalIdentifier, Reachability<Tile> reachability)
		{
			astar.ResolvePath(path, start.Handle, goalIdentifier, TileHeuristicCostCalculator.GetInstance(), reachability);
		}

		/// <summary>
		/// ResolveTileAtWorld divides by this value and by TileWorldHeight, treating every cell as
		/// the size of tile 0.
		/// </summary>
		public float TileWorldWidth
		{
			get
			{
				return tiles[0].Cell.WorldWidth;
			}
		}

		public float TileWorldHeight
		{
			get
			{
				return tiles[0].Cell.WorldHeight;
			}
		}

		public int ColumnCount
		{
			get
			{
				return tgs.columnCount;
			}
		}

		public int RowCount
		{
			get
			{
				return tgs.rowCount;
			}
		}
	}
}
