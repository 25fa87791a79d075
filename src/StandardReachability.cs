using JalnoRix.AStar;

namespace Game
{
    /// <summary>
    /// Tiles without a physical blocker can be walked on. A diagonal step also needs both tiles
    /// beside it walkable, so nobody cuts the corner of a blocker.
    /// </summary>
    public class StandardReachability : Reachability<Tile>
    {
        public static readonly StandardReachability Instance = new StandardReachability();

        private StandardReachability()
        {
        }

        public bool IsReachable(Tile position)
        {
            return !position.HasPhysicalBlocker;
        }

        public bool IsReachable(Tile from, Tile to)
        {
            return IsCornerFree(this, from, to);
        }

        /// <summary>
        /// True for a straight step; for a diagonal one, true when the reachability accepts both
        /// tiles beside it.
        /// </summary>
        internal static bool IsCornerFree(Reachability<Tile> reachability, Tile from, Tile to)
        {
            if (from.Position.x == to.Position.x || from.Position.y == to.Position.y)
            {
                return true;
            }
            TileGrid grid = from.Grid;
            return reachability.IsReachable(grid.GetTile(to.Position.x, from.Position.y)) &&
                reachability.IsReachable(grid.GetTile(from.Position.x, to.Position.y));
        }
    }
}
