namespace JalnoRix.AStar
{
    /// <summary>
    /// A graph of nodes joined by links, searched on the calling thread. Searches from other
    /// threads go through AStarThreadQueue.
    /// </summary>
    public class AStar<T>
    {
        private int nodeCount;
        private readonly AStarResolution<T> resolution = new AStarResolution<T>();

        /// <summary>
        /// Adds a node for value; link it to others through the returned handle.
        /// </summary>
        public NodeHandle<T> Add(T value)
        {
            return new NodeHandle<T>(value, nodeCount++);
        }

        /// <summary>
        /// Fills path with the cheapest way from start to goal. A null reachability accepts every
        /// node and move.
        /// </summary>
        public void ResolvePath(AStarPath<T> path, NodeHandle<T> start, NodeHandle<T> goal, HeuristicCostCalculator<T> calculator, Reachability<T> reachability)
        {
            resolution.Init(start, goal, calculator, reachability);
            resolution.Execute(path);
        }

        /// <summary>
        /// Fills path with the cheapest way from start to the nearest node the goal identifier
        /// accepts. There is no goal node to estimate towards, so the calculator is not used.
        /// </summary>
        public void ResolvePath(AStarPath<T> path, NodeHandle<T> start, GoalIdentifier<T> goalIdentifier, HeuristicCostCalculator<T> calculator, Reachability<T> reachability)
        {
            resolution.Init(start, goalIdentifier, calculator, reachability);
            resolution.Execute(path);
        }
    }
} // namespace JalnoRix.AStar
