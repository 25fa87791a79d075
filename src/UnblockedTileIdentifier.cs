using JalnoRix.AStar;

namespace Game
{
    /// <summary>
    /// Goal: any tile without a physical blocker.
    /// </summary>
    public class UnblockedTileIdentifier : GoalIdentifier<Tile>
    {
        public static readonly UnblockedTileIdentifier Instance = new UnblockedTileIdentifier();

        private UnblockedTileIdentifier()
        {
        }

        public bool IsGoal(Tile position)
        {
            return !position.HasPhysicalBlocker;
        }
    }
}
