using System;
using JalnoRix.AStar;

namespace Game
{
    /// <summary>
    /// Jump point search on the tile grid towards a fixed destination; with a goal identifier it
    /// searches as plain A*. Moves are tested as A* tests them (the tile, then the move), and the
    /// pruning takes a diagonal step to need both tiles beside it, as StandardReachability has it,
    /// so the path costs the same as plain A*'s. The path lists every tile walked, not only the
    /// jump points.
    /// </summary>
    public class JumpPointSearchResolution : AStarResolution<Tile>
    {
        private bool checkConnectionLabel;

        /// <summary>
        /// With checkConnectionLabel, tiles labelled in the same pass with different connection
        /// labels are unreachable without a search.
        /// </summary>
        public void Init(NodeHandle<Tile> start, NodeHandle<Tile> goal, HeuristicCostCalculator<Tile> calculator, Reachability<Tile> reachability, bool checkConnectionLabel)
        {
            Init(start, goal, calculator, reachability);
            this.checkConnectionLabel = checkConnectionLabel;
        }

        /// <summary>
        /// A search starts here, so START_JPE goes out first.
        /// </summary>
        internal override bool MayReachGoal()
        {
            GameSignals.START_JPE.Dispatch();
            if (Goal == null || !checkConnectionLabel)
            {
                return true;
            }
            Tile start = Start.Value;
            Tile goal = Goal.Value;
            return start.ConnectionLabelTimestamp != goal.ConnectionLabelTimestamp || start.ConnectionLabel == goal.ConnectionLabel;
        }

        /// <summary>
        /// Each node processed goes out in PROCESSED_NODE under "Tile".
        /// </summary>
        internal override void ExpandSuccessors(SearchNode current)
        {
            GameSignals.PROCESSED_NODE.ClearParameters();
            GameSignals.PROCESSED_NODE.AddParameter("Tile", current.Handle.Value);
            GameSignals.PROCESSED_NODE.Dispatch();
            if (Goal == null)
            {
                base.ExpandSuccessors(current);
                return;
            }

            Tile tile = current.Handle.Value;
            int x = tile.Position.x;
            int y = tile.Position.y;
            if (current.Parent == null)
            {
                for (int dx = -1; dx <= 1; ++dx)
                {
                    for (int dy = -1; dy <= 1; ++dy)
                    {
                        if (dx != 0 || dy != 0)
                        {
                            JumpFrom(current, dx, dy);
                        }
                    }
                }
                return;
            }

            // Only the directions a path through the parent could not reach as cheaply.
            Tile parent = current.Parent.Handle.Value;
            int px = Math.Sign(x - parent.Position.x);
            int py = Math.Sign(y - parent.Position.y);
            if (px != 0 && py != 0)
            {
                JumpFrom(current, px, 0);
                JumpFrom(current, 0, py);
                JumpFrom(current, px, py);
            }
            else if (px != 0)
            {
                JumpFrom(current, px, 0);
                JumpFrom(current, px, 1);
                JumpFrom(current, px, -1);
                JumpFrom(current, 0, 1);
                JumpFrom(current, 0, -1);
            }
            else
            {
                JumpFrom(current, 0, py);
                JumpFrom(current, 1, py);
                JumpFrom(current, -1, py);
                JumpFrom(current, 1, 0);
                JumpFrom(current, -1, 0);
            }
        }

        private void JumpFrom(SearchNode current, int dx, int dy)
        {
            Tile from = current.Handle.Value;
            Tile jumpPoint = Jump(from, dx, dy);
            if (jumpPoint != null)
            {
                Relax(current, jumpPoint.Handle, current.G + StepCost(from, jumpPoint));
            }
        }

        /// <summary>
        /// Walks from the tile in one direction and returns the first jump point: the goal, a tile
        /// with a neighbour only reachable cheaply through it, or (diagonally) a tile from which a
        /// straight walk finds one. Null when the walk is blocked first.
        /// </summary>
        private Tile Jump(Tile from, int dx, int dy)
        {
            Tile goal = Goal.Value;
            TileGrid grid = from.Grid;
            while (true)
            {
                Tile tile = grid.GetTile(from.Position.x + dx, from.Position.y + dy);
                if (tile == null || !CanMove(from, tile))
                {
                    return null;
                }
                if (tile == goal)
                {
                    return tile;
                }

                int x = tile.Position.x;
                int y = tile.Position.y;
                if (dx != 0 && dy != 0)
                {
                    if (Jump(tile, dx, 0) != null || Jump(tile, 0, dy) != null)
                    {
                        return tile;
                    }
                }
                else if (dx != 0)
                {
                    if ((IsWalkable(grid, x, y - 1) && !IsWalkable(grid, x - dx, y - 1)) || (IsWalkable(grid, x, y + 1) && !IsWalkable(grid, x - dx, y + 1)))
                    {
                        return tile;
                    }
                }
                else
                {
                    if ((IsWalkable(grid, x - 1, y) && !IsWalkable(grid, x - 1, y - dy)) || (IsWalkable(grid, x + 1, y) && !IsWalkable(grid, x + 1, y - dy)))
                    {
                        return tile;
                    }
                }
                from = tile;
            }
        }

        private bool IsWalkable(TileGrid grid, int x, int y)
        {
            Tile tile = grid.GetTile(x, y);
            return tile != null && CanEnter(tile);
        }

        /// <summary>
        /// Cost of a straight or diagonal run, in the grid's link costs: 10 a straight step and 14
        /// a diagonal one.
        /// </summary>
        private static float StepCost(Tile from, Tile to)
        {
            int dx = Math.Abs(to.Position.x - from.Position.x);
            int dy = Math.Abs(to.Position.y - from.Position.y);
            return dx > dy ? 14 * dy + 10 * (dx - dy) : 14 * dx + 10 * (dy - dx);
        }

        /// <summary>
        /// A jump covers a straight or diagonal run, so every tile of it is added.
        /// </summary>
        internal override void AppendSegment(AStarPath<Tile> outPath, Tile from, Tile to)
        {
            int sx = Math.Sign(to.Position.x - from.Position.x);
            int sy = Math.Sign(to.Position.y - from.Position.y);
            Tile tile = from;
            while (tile != to)
            {
                tile = from.Grid.GetTile(tile.Position.x + sx, tile.Position.y + sy);
                outPath.Add(tile);
            }
        }
    }
}
