using System.Collections.Generic;

namespace JalnoRix.AStar
{
    /// <summary>
    /// A node of an AStar graph: its value and its outgoing links. The search state lives in each
    /// AStarResolution, so several searches may run over one graph at the same time.
    /// </summary>
    public class NodeHandle<T>
    {
        private readonly T value;
        private readonly int index;
        private readonly List<NodeHandle<T>> destinations = new List<NodeHandle<T>>();
        private readonly List<Link> links = new List<Link>();

        internal NodeHandle(T value, int index)
        {
            this.value = value;
            this.index = index;
        }

        /// <summary>
        /// The value given to AStar.Add.
        /// </summary>
        public T Value
        {
            get { return value; }
        }

        /// <summary>
        /// Order in which the node was added to its graph, from 0.
        /// </summary>
        internal int Index
        {
            get { return index; }
        }

        /// <summary>
        /// Adds a one-way link to destination; a two-way edge needs a call from each side.
        /// </summary>
        public void AddPath(NodeHandle<T> destination, Link link)
        {
            destinations.Add(destination);
            links.Add(link);
        }

        internal int PathCount
        {
            get { return links.Count; }
        }

        internal NodeHandle<T> GetDestination(int i)
        {
            return destinations[i];
        }

        internal Link GetLink(int i)
        {
            return links[i];
        }
    }
} // namespace JalnoRix.AStar
