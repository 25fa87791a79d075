using JalnoRix.AStar;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A worker's reachability: as StandardReachability, except that the tile of the worker's
    /// current task can be entered even when a blocker stands on it.
    /// </summary>
    public class WorkerPhysicalBlockerReachability : Reachability<Tile>
    {
        private Tile targetTile;

        /// <summary>
        /// owner is the worker's object; the rule needs nothing else of it.
        /// </summary>
        public WorkerPhysicalBlockerReachability(GameObject owner)
        {
            Assertion.AssertNotNull(owner);
        }

        /// <summary>
        /// The task tile; it stays until set again.
        /// </summary>
        public Tile TargetTile
        {
            set { targetTile = value; }
        }

        public bool IsReachable(Tile position)
        {
            return position == targetTile || !position.HasPhysicalBlocker;
        }

        public bool IsReachable(Tile from, Tile to)
        {
            return StandardReachability.IsCornerFree(this, from, to);
        }
    }
}
