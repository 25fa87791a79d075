using System;
using JalnoRix.AStar;

namespace Game
{
    /// <summary>
    /// Goal: a tile whose item on the given layer is one of the listed objects.
    /// </summary>
    public class ObjectGoalIdentifier : GoalIdentifier<Tile>
    {
        private readonly string[] objectsList;
        private readonly string layer;

        public ObjectGoalIdentifier(string[] objectsList, string layer)
        {
            this.objectsList = objectsList;
            this.layer = layer;
        }

        public virtual bool IsGoal(Tile tile)
        {
            TileItem item = tile.GetItem(layer);
            return item != null && Array.IndexOf(objectsList, item.Data.ItemId) >= 0;
        }
    }
}
