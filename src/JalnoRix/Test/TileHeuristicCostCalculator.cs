/*
 * Estimates the remaining A* cost between two TestTiles for the pathfinder. One shared instance is
 * handed out by GetInstance, since the constructor is private.
 */
using System;
using JalnoRix.AStar;

namespace JalnoRix.Test {
    /// <summary>
    /// Heuristics cost calculator for {@link TestTile}.
    /// </summary>
    public class TileHeuristicCostCalculator : HeuristicCostCalculator<TestTile> {

        private TileHeuristicCostCalculator() { }


        public float ComputeCost(TestTile start, TestTile goal) {
            var startPosition = start.TilePosition;
            var goalPosition = goal.TilePosition;
            int cardinalDistance = Math.Abs(startPosition.x - goalPosition.x);
            int ordinalDistance = Math.Abs(startPosition.y - goalPosition.y);
            // Both branches come to ten times the larger axis difference: for dx = 3, dy = 1 the
            // first gives 10 * 1 + 10 * 2 = 30.
            if (cardinalDistance > ordinalDistance) {
                return 10 * ordinalDistance + 10 * (cardinalDistance - ordinalDistance);
            }
            else {
                return 10 * cardinalDistance + 10 * (ordinalDistance - cardinalDistance);
            }
        }


        public static TileHeuristicCostCalculator GetInstance() {
            return ONLY_INSTANCE;
        }

        private static readonly TileHeuristicCostCalculator ONLY_INSTANCE = new TileHeuristicCostCalculator();
    }
}
