using System.Collections.Generic;

namespace JalnoRix.AStar
{
    /// <summary>
    /// Result of a search, read like a cursor: the nodes after the start up to and including the
    /// goal. It is reused from search to search.
    /// </summary>
    public class AStarPath<T>
    {
        private readonly List<T> nodes = new List<T>();
        private int cursor;
        private bool reachable;

        /// <summary>
        /// False until a search reaches its goal; a path from a node to itself is reachable and
        /// empty.
        /// </summary>
        public bool Reachable
        {
            get { return reachable; }
            internal set { reachable = value; }
        }

        public bool HasMorePath()
        {
            return cursor < nodes.Count;
        }

        public T NextPath()
        {
            return nodes[cursor++];
        }

        /// <summary>
        /// Moves the cursor back to the first node after the start.
        /// </summary>
        public void RestartPath()
        {
            cursor = 0;
        }

        public void Clear()
        {
            nodes.Clear();
            cursor = 0;
            reachable = false;
        }

        internal void Add(T node)
        {
            nodes.Add(node);
        }
    }
} // namespace JalnoRix.AStar
