/*
 * Min-priority heap built as a linked tree of BhNode objects, ordered by the comparator's
 * LesserThan so that the least value sits at the root. Add takes a node from a pool, attaches it
 * where the tree has a free child slot and bubbles its value up. RemoveRoot moves a leaf's value
 * into the root, returns that leaf to the pool and bubbles the value down. Swaps exchange values,
 * never nodes, so the root node stays in place while values are reordered. Fix and FixWhere
 * re-sort values whose ordering keys changed while they were stored.
 */
using System.Collections.Generic;
using System.Text;

namespace JalnoRix.Utils {
    /// <summary>
    /// Implementation of binary heap data structure.
    /// </summary>
    internal class BinaryHeap<T> {

        /// <summary>
        /// Decides heap order with LesserThan and identifies elements for Fix with IsSameInstance.
        /// </summary>
        private BinaryHeapComparator<T> comparator;
        private BhNode<T> root;
        /// <summary>
        /// Hands out nodes and takes them back, so repeated adds and removals reuse node objects.
        /// </summary>
        private BhNodePool<T> nodePool;

        private Queue<BhNode<T>> traversalQueue; // Used for BF traversal


        public BinaryHeap(BinaryHeapComparator<T> comparator) {
            this.comparator = comparator;
            root = null;
            nodePool = new BhNodePool<T>();
        }


        /* =============== <Operations> =============== */


        public void Add(T element) {
            BhNode<T> toBeAdded = nodePool.Request(element);
            // An empty heap takes the new node as its root, with nothing to compare against.
            if (root == null) {
                root = toBeAdded;
                return;
            }

            /*
             * Resolve for adding and attach
             */
            BhNode<T> resolveNode = ResolveNodeForAdding();
            // The descent stops at the first node lacking a child, so at most one slot is filled.
            // The left slot is preferred.
            Assertion.Assert(!(resolveNode.HasLeft() && resolveNode.HasRight()));
            if (!resolveNode.HasLeft()) { // Attach left
                resolveNode.AttachLeft(toBeAdded);
            }
            else { // Attach right
                resolveNode.AttachRight(toBeAdded);
            }

            BubbleUpNode(toBeAdded);
        }


        /// <summary>
        /// Visits values level by level starting at the root, and stops at once when the visitor
        /// returns true. Of two siblings the lesser is queued first; siblings are ordered only
        /// against each other.
        /// </summary>
        public void BreadthFirstTraversal(System.Func<T, bool> visitor) {
            if (IsEmpty()) {
                return;
            }

            /*
             * Initialize traversal queue or clear
             */
            if (traversalQueue == null) {
                traversalQueue = new Queue<BhNode<T>>();
            }
            else {
                traversalQueue.Clear();
            }

            traversalQueue.Enqueue(root);

            while (traversalQueue.Count > 0) {
                BhNode<T> node = traversalQueue.Dequeue();
                Assertion.AssertNotNull(node);

                if (visitor(node.Value)) {
                    return;
                }
                if (node.HasLeft() && node.HasRight()) {
                    T leftValue = node.Left.Value;
                    T rightValue = node.Right.Value;
                    if (comparator.LesserThan(leftValue, rightValue)) {
                        traversalQueue.Enqueue(node.Left);
                        traversalQueue.Enqueue(node.Right);
                    }
                    else {
                        traversalQueue.Enqueue(node.Right);
                        traversalQueue.Enqueue(node.Left);
                    }
                }
                else {
                    if (node.HasLeft()) {
                        traversalQueue.Enqueue(node.Left);
                    }
                    if (node.HasRight()) {
                        traversalQueue.Enqueue(node.Right);
                    }
                }
            }
        }


        /// <summary>
        /// Walks down to a node with a free child slot, steering by subtree heights. A shorter
        /// subtree is entered first, and with equal heights the right side is entered only when
        /// IsBalanced reports false for it.
        /// </summary>
        private BhNode<T> ResolveNodeForAdding() {
            BhNode<T> current = root;

            while (current.HasLeft() && current.HasRight()) {
                int leftHeight = current.Left.Height();
                int rightHeight = current.Right.Height();
                if (leftHeight < rightHeight) { // Default rule: left first
                    current = current.Left;
                }
                else if (leftHeight == rightHeight) {
                    if (!current.Right.IsBalanced()) {
                        current = current.Right;
                    }
                    else {
                        current = current.Left;
                    }
                }
                else { // (leftHeight > rightHeight)
                    current = current.Right;
                }
            }

            return current;
        }


        /// <summary>
        /// Moves a value toward the root while it is strictly lesser than its parent's value, so
        /// equal values stay put. For example, parent 5 over child 3 swap values, and the check
        /// repeats one level up.
        /// </summary>
        private void BubbleUpNode(BhNode<T> node) {
            BhNode<T> current = node;
            while (true) {
                if (current.IsRoot()) {
                    break;
                }

                BhNode<T> parent = current.Parent;

                // Bubble up if the current is smaller than the parent
                if (comparator.LesserThan(current.Value, parent.Value)) {
                    current.SwapValues(parent);
                    current = parent;
                }
                else {
                    break;
                }
            }
        }


        /* =============== </Operations> =============== */


        public bool IsEmpty() {
            return root == null;
        }


        public T RootValue {
            // Returns default(T) when the heap is empty, which cannot be told apart from a stored
            // default value.
            get => (root != null) ? root.Value : default(T);
        }


        public T RemoveRoot() {
            if (root == null) {
                return default(T);
            }

            T removedRootValue = RootValue;
            // A lone root is dropped directly, with no replacement search.
            if (!root.HasLeft() && !root.HasRight()) {
                root = null;
                return removedRootValue;
            }

            // The replacement is a leaf, so detaching it leaves no children without a parent. Its
            // node receives the old root value before going back to the pool, and the moved value
            // then sinks from the root.
            BhNode<T> removedNode = ResolveRootNodeReplacement();
            root.SwapValues(removedNode);
            removedNode.DetachFromParent();
            nodePool.Return(removedNode);

            BubbleDownNode(root);

            return removedRootValue;
        }


        /// <summary>
        /// Sinks a value by swapping it with its lesser child while that child is strictly lesser.
        /// For example, root 9 over children 4 and 6 swaps with 4 and continues from that child.
        /// </summary>
        private void BubbleDownNode(BhNode<T> node) {
            BhNode<T> current = node;
            while (true) {
                if (!current.HasLeft() && !current.HasRight()) { // If leaf, done
                    break;
                }

                BhNode<T> lesserChild = ResolveLesserChild(current);

                // Bubble down if the child is smaller than the current
                if (comparator.LesserThan(lesserChild.Value, current.Value)) {
                    current.SwapValues(lesserChild);
                    current = lesserChild;
                }
                else { // Else, done
                    break;
                }
            }
        }


        private BhNode<T> ResolveLesserChild(BhNode<T> node) {
            Assertion.Assert(node.HasLeft() || node.HasRight());
            if (!node.HasLeft()) { // No-left case: Return right
                return node.Right;
            }
            if (!node.HasRight()) { // No-right case: Return left
                return node.Left;
            }

            // Two children case: Return lesser
            BhNode<T> lesserChild = node.Left;
            // On a tie the left child is kept, since the right replaces it only when strictly
            // lesser.
            if (comparator.LesserThan(node.Right.Value, lesserChild.Value)) {
                lesserChild = node.Right;
            }
            return lesserChild;
        }


        /// <summary>
        /// Descends to a leaf, following the only child where there is one. With two children it
        /// takes the taller subtree, and with equal heights it goes right only when IsBalanced
        /// reports true for the right subtree.
        /// </summary>
        public BhNode<T> ResolveRootNodeReplacement() {
            BhNode<T> node = root;
            while (node.HasLeft() || node.HasRight()) {
                if (!node.HasLeft()) { // No-left case: Return right
                    node = node.Right;
                }
                else if (!node.HasRight()) { // No-right case: Return left
                    node = node.Left;
                }
                else { // Two-children case
                    int leftHeight = node.Left.Height();
                    int rightHeight = node.Right.Height();
                    if (leftHeight > rightHeight) { // Default rule: Take left
                        node = node.Left;
                    }
                    else if (leftHeight == rightHeight) {
                        if (node.Right.IsBalanced()) {
                            node = node.Right;
                        }
                        else {
                            node = node.Left;
                        }
                    }
                    else { // (leftHeight < rightHeight)
                        node = node.Right;
                    }
                }
            }
            return node;
        }


        /// <summary>
        /// Empties the heap through repeated RemoveRoot calls, so detached nodes go back to the
        /// pool.
        /// </summary>
        public void Clear() {
            while (!IsEmpty()) {
                RemoveRoot();
            }
        }


        /// <summary>
        /// Re-sorts one stored element after its ordering key changed. FindNode locates it by
        /// identity with a full depth-first search, and nothing happens if the element is absent.
        /// </summary>
        public void Fix(T element) {
            if (IsEmpty()) {
                return;
            }

            BhNode<T> node = FindNode(root, element);
            if (node != null) {
                // Swaps move values, not nodes, so after sinking, the node holds a value from
                // below and the bubble-up stops at once. If the element did not sink, the
                // bubble-up lifts it instead.
                BubbleDownNode(node);
                BubbleUpNode(node);
            }
        }


        public void FixWhere(System.Func<T, bool> predicate) {
            if (!IsEmpty()) {
                FixWhere(predicate, root);
            }
        }


        /// <summary>
        /// Pre-order walk over every node that re-sorts each value the predicate matches, testing
        /// all nodes rather than stopping at the first match.
        /// </summary>
        private void FixWhere(System.Func<T, bool> predicate, BhNode<T> node) {
            if (predicate(node.Value)) {
                BubbleDownNode(node);
                BubbleUpNode(node);
            }

            // DFS
            if (node.HasLeft()) {
                FixWhere(predicate, node.Left);
            }
            if (node.HasRight()) {
                FixWhere(predicate, node.Right);
            }
        }


        private BhNode<T> FindNode(BhNode<T> node, T element) {
            if (comparator.IsSameInstance(node.Value, element)) {
                return node;
            }

            // DFS
            if (node.HasLeft()) {
                var result = FindNode(node.Left, element);
                if (result != null) {
                    return result;
                }
            }
            if (node.HasRight()) {
                var result = FindNode(node.Right, element);
                if (result != null) {
                    return result;
                }
            }

            return null;
        }


        public override string ToString() {
            if (IsEmpty()) {
                return "()";
            }

            var builder = new StringBuilder();
            Report(root, builder);
            return builder.ToString();
        }


        /// <summary>
        /// Writes each value on its own line, then its left and right subtrees, each indented by
        /// two spaces per level of depth plus one. A missing child of a non-leaf prints as ().
        /// </summary>
        private void Report(BhNode<T> node, StringBuilder builder) {
            builder.Append(node.Value.ToString()).Append('\n');
            if (!node.HasLeft() && !node.HasRight()) { // Early return
                return;
            }

            // DFS
            var indentationLength = node.Depth() + 1;
            for (int i = 0; i < indentationLength; ++i) {
                builder.Append(' ').Append(' ');
            }
            if (node.HasLeft()) {
                Report(node.Left, builder);
            }
            else {
                builder.Append("()\n");
            }
            for (int i = 0; i < indentationLength; ++i) {
                builder.Append(' ').Append(' ');
            }
            if (node.HasRight()) {
                Report(node.Right, builder);
            }
            else {
                builder.Append("()\n");
            }
        }
    }
}
