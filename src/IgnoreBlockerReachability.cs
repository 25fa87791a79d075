using JalnoRix.AStar;

namespace Game
{
    /// <summary>
    /// Every tile and every step can be walked, blockers or not: for leaving a blocked spot and
    /// for drawing a route line through blockers.
    /// </summary>
    public class IgnoreBlockerReachability : Reachability<Tile>
    {
        public static readonly IgnoreBlockerReachability Instance = new IgnoreBlockerReachability();

        private IgnoreBlockerReachability()
        {
        }

        public bool IsReachable(Tile position)
        {
            return true;
        }

        public bool IsReachable(Tile from, Tile to)
        {
            return true;
        }
    }
}
