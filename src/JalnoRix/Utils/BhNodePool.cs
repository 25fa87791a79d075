using System.Collections.Generic;

namespace JalnoRix.Utils {
    /// <summary>
    /// Free list of {@link BhNode}s, so a heap that grows and shrinks during a search reuses its
    /// nodes instead of allocating.
    /// </summary>
    internal class BhNodePool<T> {

        private readonly Stack<BhNode<T>> nodes = new Stack<BhNode<T>>();


        public BhNode<T> Request(T value) {
            var node = nodes.Count > 0 ? nodes.Pop() : new BhNode<T>();
            node.Reset(value);
            return node;
        }


        /// <summary>
        /// The value is dropped, so a pooled node holds no reference to it.
        /// </summary>
        public void Return(BhNode<T> node) {
            node.Reset(default(T));
            nodes.Push(node);
        }
    }
}
