/*
 * Static helpers that reach game services through the query system or signals, so callers need no
 * direct references. They look up tiles, the grid and static data, request a path, compute layout
 * geometry on the grid and check reachability. Reachability prefers connection labels when
 * TileConnectionLabelingEnabled is on and both tiles carry the same label timestamp; otherwise it
 * asks the character.
 */
using Common.Math;
using Common.Query;
using Common;
using JalnoRix.AStar;
using UnityEngine;

namespace Game
{
	public static class TileUtils
	{
		public static Tile ResolveTile(int x, int y)
		{
            IQueryRequest request = QuerySystem.Start("GetTileAtCoordinates");
			request.AddParameter("X", x);
			request.AddParameter("Y", y);
			return QuerySystem.Complete<Tile>(request);
		}

		public static Tile ResolveTile(Vector3 position)
		{
			IQueryRequest request = QuerySystem.Start("GetTileAtWorld");
			request.AddParameter("Position", position);
			return QuerySystem.Complete<Tile>(request);
		}

		public static TileGrid ResolveTileGrid()
		{
			return QuerySystem.Query<TileGrid>("GetTileGrid");
		}

		public static Tile ResolveTile(IntVector2 pos)
		{
			return ResolveTile(pos.x, pos.y);
		}

		public static TileItemStaticData ResolveStaticData(string tileItemId)
		{
			var request = QuerySystem.Start("GetTileItemStaticData");
			request.AddParameter("TileItemId", tileItemId);
			return QuerySystem.Complete<TileItemStaticData>(request);
		}
			
		/// <summary>
		/// Resolves the path.
		/// Why not use IPathResolver directly - Because of the dependency, since most of the classes
		/// don't consider about pathfinding, it's like they never know some one calculate path for them
		/// using A*,...
		/// </summary>
		public static void ResolvePath(
			AStarPath<Tile> path,
			Tile start,
			Tile destination,
			Reachability<Tile> reachability)
		{
			// The signal is a shared static object, so its parameters are cleared first, which
			// keeps values from an earlier dispatch from remaining.
			GameSignals.RESOLVE_PATH.ClearParameters();
			GameSignals.RESOLVE_PATH.AddParameter("Path", path);
			GameSignals.RESOLVE_PATH.AddParameter("Start", start);
			GameSignals.RESOLVE_PATH.AddParameter("Destination", destination);
			GameSignals.RESOLVE_PATH.AddParameter("Reachability", reachability);
			GameSignals.RESOLVE_PATH.Dispatch();
		}

		/// <summary>
		/// Averages the world centers of cells flagged IMAGE, offset from minTile's cell; image
		/// cells centered at (0,0,0) and (2,0,0) give (1,0,0). The assertion requires at least one
		/// image cell, since the division would otherwise be by zero.
		/// </summary>
		public static Vector3 ResolveImageCenter(Tile minTile, TileItemLayout layout)
		{
			Vector3 center = new Vector3();
			int tileCount = 0;
			var grid = minTile.Grid;
			for(int x = 0; x < layout.Width; ++x)
			{
				for(int y = 0; y < layout.Height; ++y)
				{
					int flagValue = layout.GetFlagValue(x, y);
					if((flagValue & TileItemLayout.IMAGE) == 0)
					{
						continue;
					}

					++tileCount;
					var tile = grid.GetTile(minTile.Cell.x + x, minTile.Cell.y + y);
					center += tile.Cell.CenterWorldPosition;
				}
			}

			Assertion.Assert(tileCount > 0);
			return center / tileCount;
		}

		/// <summary>
		/// Writes into result the grid position of the first occupied cell in column-major order (x
		/// outer, y inner); if no cell is occupied, result is left unchanged.
		/// </summary>
		public static void ResolveFirstOccupyTile(IntVector2 minPos, IntVector2 result, TileItemLayout layout)
		{
			for (int x = 0; x < layout.Width; ++x)
			{
				for(int y = 0; y < layout.Height; ++y)
				{
					int flag = layout.GetFlagValue(x, y);
					if (TileItemLayout.ContainsOccupyItem(flag))
					{
						result.x = minPos.x + x;
						result.y = minPos.y + y;
						return;
					}
				}
			}
		}

        private static readonly BoolGameVariable TILE_CONNECTION_LABELING_ENABLED = new BoolGameVariable("TileConnectionLabelingEnabled");
		public static bool CanReach(Tile currentTile, CharacterSlot slot, Character character)
		{
            if(currentTile == null)
            {
                return false;
            }

            return CanReach(currentTile, slot.Tile, character);
		}

        public static bool CanReach(Tile currentTile, Tile target, Character character)
        {
            // Labels are comparable only when both tiles were labeled in the same pass (equal
            // timestamps), and then equal labels mean reachable. Otherwise it falls back to the
            // character's own check.
            if (TILE_CONNECTION_LABELING_ENABLED.Value && currentTile.ConnectionLabelTimestamp == target.ConnectionLabelTimestamp)
            {
                return currentTile.ConnectionLabel == target.ConnectionLabel;
            }

            return character.CanReach(target.Position);
        }

        /// <summary>
        /// Unlike CanReach, this has no fallback: it returns false whenever labeling is off or the
        /// timestamps differ.
        /// </summary>
        public static bool CanReachByConnection(Tile start, Tile end)
        {
            if(TILE_CONNECTION_LABELING_ENABLED.Value)
            {
                return start.ConnectionLabelTimestamp == end.ConnectionLabelTimestamp &&
                 start.ConnectionLabel == end.ConnectionLabel;
            }

            return false;
        }
	}
}
