namespace JalnoRix.Utils {
    /// <summary>
    /// Node of {@link BinaryHeap}. It keeps its subtree's height and size up to date on every
    /// attach and detach, so the heap can pick the next free slot without walking the subtree.
    /// </summary>
    internal class BhNode<T> {

        private T value;
        private BhNode<T> parent;
        private BhNode<T> left;
        private BhNode<T> right;
        private int height = 1; // Levels in this subtree; a leaf has 1
        private int size = 1; // Nodes in this subtree


        public T Value {
            get => value;
        }

        public BhNode<T> Parent {
            get => parent;
        }

        public BhNode<T> Left {
            get => left;
        }

        public BhNode<T> Right {
            get => right;
        }


        public bool HasLeft() {
            return left != null;
        }


        public bool HasRight() {
            return right != null;
        }


        public bool IsRoot() {
            return parent == null;
        }


        public int Height() {
            return height;
        }


        /// <summary>
        /// True when every level of the subtree is full.
        /// </summary>
        public bool IsBalanced() {
            return size == (1 << height) - 1;
        }


        /// <summary>
        /// Number of edges up to the root; the root is at 0.
        /// </summary>
        public int Depth() {
            int depth = 0;
            for (var node = parent; node != null; node = node.parent) {
                ++depth;
            }
            return depth;
        }


        public void AttachLeft(BhNode<T> node) {
            Assertion.Assert(left == null);
            left = node;
            node.parent = this;
            UpdateUpwards();
        }


        public void AttachRight(BhNode<T> node) {
            Assertion.Assert(right == null);
            right = node;
            node.parent = this;
            UpdateUpwards();
        }


        public void DetachFromParent() {
            if (parent == null) {
                return;
            }
            var oldParent = parent;
            if (oldParent.left == this) {
                oldParent.left = null;
            }
            else {
                oldParent.right = null;
            }
            parent = null;
            oldParent.UpdateUpwards();
        }


        public void SwapValues(BhNode<T> other) {
            T temp = value;
            value = other.value;
            other.value = temp;
        }


        /// <summary>
        /// Makes this a lone node holding the given value, as the pool hands it out.
        /// </summary>
        public void Reset(T value) {
            this.value = value;
            parent = null;
            left = null;
            right = null;
            height = 1;
            size = 1;
        }


        private void UpdateUpwards() {
            for (var node = this; node != null; node = node.parent) {
                int leftHeight = node.left != null ? node.left.height : 0;
                int rightHeight = node.right != null ? node.right.height : 0;
                node.height = 1 + (leftHeight > rightHeight ? leftHeight : rightHeight);
                node.size = 1 + (node.left != null ? node.left.size : 0) + (node.right != null ? node.right.size : 0);
            }
        }
    }
}
