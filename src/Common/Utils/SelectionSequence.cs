namespace Common
{
    /// <summary>
    /// A fixed ring of items with one current item, stepped forwards and backwards with
    /// wrapping.
    /// </summary>
    public class SelectionSequence<T>
    {
        private readonly T[] items;
        private readonly IndexCursor cursor;

        /// <summary>
        /// Creates the ring; the first item is current.
        /// </summary>
        public SelectionSequence(params T[] items)
        {
            this.items = items;
            cursor = new IndexCursor(items.Length);
        }

        /// <summary>
        /// The current item.
        /// </summary>
        public T Current
        {
            get { return items[cursor.CurrentIndex]; }
        }

        /// <summary>
        /// Makes the next item current, wrapping to the first.
        /// </summary>
        public void MoveToNext()
        {
            cursor.MoveNext();
        }

        /// <summary>
        /// Makes the previous item current, wrapping to the last.
        /// </summary>
        public void MoveToPrevious()
        {
            cursor.MovePrevious();
        }

        /// <summary>
        /// Makes the item current; an item not in the ring asserts.
        /// </summary>
        public void Select(T item)
        {
            int index = System.Array.IndexOf(items, item);
            Assertion.Assert(index >= 0, "Item not in the selection sequence: " + item);
            cursor.CurrentIndex = index;
        }
    }
}
