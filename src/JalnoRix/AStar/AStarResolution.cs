using System.Collections.Generic;
using JalnoRix.Utils;

namespace JalnoRix.AStar
{
    /// <summary>
    /// One search: Init sets it up, Execute runs it to the end and fills a path. It keeps its own
    /// per-node state, so it can run on a worker thread while other searches use the same graph,
    /// and it can be reused once done.
    /// </summary>
    public class AStarResolution<T>
    {
        /// <summary>
        /// Search state of one node. Stamp tells whether the entry belongs to the current search.
        /// </summary>
        internal class SearchNode
        {
            public NodeHandle<T> Handle;
            public SearchNode Parent;
            public float G;
            public float F;
            public int Stamp;
            public bool Open;
            public bool Closed;
        }

        /// <summary>
        /// Lowest estimated total first; on equal totals the one further from the start.
        /// </summary>
        private class SearchNodeComparator : BinaryHeapComparator<SearchNode>
        {
            public bool LesserThan(SearchNode a, SearchNode b)
            {
                return a.F < b.F || (a.F == b.F && a.G > b.G);
            }

            public bool IsSameInstance(SearchNode a, SearchNode b)
            {
                return ReferenceEquals(a, b);
            }
        }

        private readonly AStarPath<T> path = new AStarPath<T>();
        private readonly BinaryHeap<SearchNode> openList = new BinaryHeap<SearchNode>(new SearchNodeComparator());
        private readonly List<SearchNode> chain = new List<SearchNode>();
        private SearchNode[] nodes = new SearchNode[0];
        private int stamp;

        private NodeHandle<T> start;
        private NodeHandle<T> goal;
        private GoalIdentifier<T> goalIdentifier;
        private HeuristicCostCalculator<T> calculator;
        private Reachability<T> reachability;

        private volatile bool cancelled;
        private volatile bool done;

        /// <summary>
        /// Searches towards a fixed goal node.
        /// </summary>
        public void Init(NodeHandle<T> start, NodeHandle<T> goal, HeuristicCostCalculator<T> calculator, Reachability<T> reachability)
        {
            Prepare(start, goal, null, calculator, reachability);
        }

        /// <summary>
        /// Searches for the nearest node the goal identifier accepts.
        /// </summary>
        public void Init(NodeHandle<T> start, GoalIdentifier<T> goalIdentifier, HeuristicCostCalculator<T> calculator, Reachability<T> reachability)
        {
            Prepare(start, null, goalIdentifier, calculator, reachability);
        }

        private void Prepare(NodeHandle<T> start, NodeHandle<T> goal, GoalIdentifier<T> goalIdentifier, HeuristicCostCalculator<T> calculator, Reachability<T> reachability)
        {
            this.start = start;
            this.goal = goal;
            this.goalIdentifier = goalIdentifier;
            this.calculator = calculator;
            this.reachability = reachability;
            cancelled = false;
            done = false;
        }

        /// <summary>
        /// The path filled by Execute().
        /// </summary>
        public AStarPath<T> Path
        {
            get { return path; }
        }

        /// <summary>
        /// Set once Execute has finished, last of all, so a thread that sees it also sees the path.
        /// </summary>
        public bool IsDone
        {
            get { return done; }
        }

        /// <summary>
        /// Stops the search at its next step, or skips it if it has not started; the path is then
        /// unreachable. The next Init clears it.
        /// </summary>
        public void MarkAsCancelled()
        {
            cancelled = true;
        }

        public void Execute()
        {
            Execute(path);
        }

        /// <summary>
        /// Runs the search and fills outPath.
        /// </summary>
        public void Execute(AStarPath<T> outPath)
        {
            outPath.Clear();
            if (!cancelled && MayReachGoal())
            {
                Search(outPath);
            }
            done = true;
        }

        private void Search(AStarPath<T> outPath)
        {
            ++stamp;
            openList.Clear();
            var startNode = GetNode(start);
            startNode.F = Heuristic(start);
            startNode.Open = true;
            openList.Add(startNode);

            while (!openList.IsEmpty() && !cancelled)
            {
                var current = openList.RemoveRoot();
                current.Open = false;
                current.Closed = true;
                if (IsGoal(current.Handle))
                {
                    BuildPath(current, outPath);
                    break;
                }
                ExpandSuccessors(current);
            }
            openList.Clear();
        }

        internal NodeHandle<T> Start
        {
            get { return start; }
        }

        /// <summary>
        /// Null when searching with a goal identifier.
        /// </summary>
        internal NodeHandle<T> Goal
        {
            get { return goal; }
        }

        /// <summary>
        /// Tested before searching; false ends the search at once as unreachable.
        /// </summary>
        internal virtual bool MayReachGoal()
        {
            return true;
        }

        /// <summary>
        /// Offers every linked node that the link and the reachability allow.
        /// </summary>
        internal virtual void ExpandSuccessors(SearchNode current)
        {
            var handle = current.Handle;
            for (int i = 0; i < handle.PathCount; ++i)
            {
                var link = handle.GetLink(i);
                if (!link.IsReachable())
                {
                    continue;
                }
                var destination = handle.GetDestination(i);
                if (!CanMove(handle.Value, destination.Value))
                {
                    continue;
                }
                Relax(current, destination, current.G + link.GetDistance());
            }
        }

        /// <summary>
        /// The destination must be reachable, and so must the move to it.
        /// </summary>
        internal bool CanMove(T from, T to)
        {
            return reachability == null || (reachability.IsReachable(to) && reachability.IsReachable(from, to));
        }

        /// <summary>
        /// Whether the reachability accepts the node itself.
        /// </summary>
        internal bool CanEnter(T node)
        {
            return reachability == null || reachability.IsReachable(node);
        }

        /// <summary>
        /// Records the way through current to destination at cost g when it is the cheapest yet.
        /// </summary>
        internal void Relax(SearchNode current, NodeHandle<T> destination, float g)
        {
            var node = GetNode(destination);
            if (node.Closed)
            {
                return;
            }
            if (!node.Open)
            {
                node.G = g;
                node.F = g + Heuristic(destination);
                node.Parent = current;
                node.Open = true;
                openList.Add(node);
            }
            else if (g < node.G)
            {
                node.F -= node.G - g;
                node.G = g;
                node.Parent = current;
                openList.Fix(node);
            }
        }

        /// <summary>
        /// Adds the nodes after from up to and including to; from and to are linked directly here.
        /// </summary>
        internal virtual void AppendSegment(AStarPath<T> outPath, T from, T to)
        {
            outPath.Add(to);
        }

        private bool IsGoal(NodeHandle<T> handle)
        {
            return goal != null ? handle == goal : goalIdentifier.IsGoal(handle.Value);
        }

        private float Heuristic(NodeHandle<T> handle)
        {
            return goal != null ? calculator.ComputeCost(handle.Value, goal.Value) : 0;
        }

        private SearchNode GetNode(NodeHandle<T> handle)
        {
            int index = handle.Index;
            if (index >= nodes.Length)
            {
                System.Array.Resize(ref nodes, System.Math.Max(index + 1, nodes.Length * 2));
            }
            var node = nodes[index];
            if (node == null)
            {
                node = new SearchNode();
                nodes[index] = node;
            }
            if (node.Stamp != stamp)
            {
                node.Stamp = stamp;
                node.Handle = handle;
                node.Parent = null;
                node.G = 0;
                node.F = 0;
                node.Open = false;
                node.Closed = false;
            }
            return node;
        }

        private void BuildPath(SearchNode goalNode, AStarPath<T> outPath)
        {
            chain.Clear();
            for (var node = goalNode; node != null; node = node.Parent)
            {
                chain.Add(node);
            }
            for (int i = chain.Count - 1; i > 0; --i)
            {
                AppendSegment(outPath, chain[i].Handle.Value, chain[i - 1].Handle.Value);
            }
            chain.Clear();
            outPath.Reachable = true;
        }
    }
} // namespace JalnoRix.AStar
