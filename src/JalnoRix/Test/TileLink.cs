/*
 * Weighted edge from one TestTile to another. It costs 10 along an axis and 14 diagonally, and is
 * passable only while the destination tile reports it is reachable.
 */
using System;
using JalnoRix.AStar;

namespace JalnoRix.Test {
    /// <summary>
    /// Link between {@link TestTile}s.
    /// </summary>
    public class TileLink : Link {

        private TestTile dest;

        private float distance;


        public TileLink(TestTile start, TestTile dest) {
            this.dest = dest;
            int dx = Math.Abs(dest.TilePosition.x - start.TilePosition.x);
            int dy = Math.Abs(dest.TilePosition.y - start.TilePosition.y);
            // Any move with one unchanged axis counts as cardinal, so (2,2) to (2,5) also costs
            // 10.
            if (dx == 0 || dy == 0) { // Cardinal
                distance = 10f;
            }
            else { // Ordinal
                distance = 14f;
            }
        }


        public float GetDistance() {
            return distance;
        }

        public bool IsReachable() {
            return dest.Reachable();
        }
    }
}
