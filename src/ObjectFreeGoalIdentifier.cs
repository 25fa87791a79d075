using JalnoRix.AStar;

namespace Game
{
    /// <summary>
    /// Goal: a tile with no item on any of the given layers.
    /// </summary>
    public class ObjectFreeGoalIdentifier : GoalIdentifier<Tile>
    {
        private readonly string[] layers;

        public ObjectFreeGoalIdentifier(string[] layers)
        {
            this.layers = layers;
        }

        public bool IsGoal(Tile position)
        {
            for (int i = 0; i < layers.Length; i++)
            {
                if (position.Contains(layers[i]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
