using JalnoRix.AStar;

namespace Game
{
    /// <summary>
    /// Walks to the nearest floor whose dirt is for a janitor to clean and that no janitor cleans.
    /// </summary>
    [Common.Group("Game.Janitor")]
    class MoveToNearestDirtyFloor : MoveToNearestObject
    {
        protected override GoalIdentifier<Tile> ResolveGoalIdentifier(string[] objectsList, string layer)
        {
            return new DirtyFloorGoalIdentifier(objectsList, layer);
        }
    }
}
