using System.Collections;
using System.Collections.Generic;

namespace Common.Utils
{
    /// <summary>
    /// A growable array read by index.
    /// </summary>
    public class SimpleList<T> : ICollection<T>
    {
        private readonly List<T> items;

        /// <summary>
        /// Creates an empty list.
        /// </summary>
        public SimpleList()
        {
            items = new List<T>();
        }

        /// <summary>
        /// Creates an empty list with room for the given number of items.
        /// </summary>
        public SimpleList(int capacity)
        {
            items = new List<T>(capacity);
        }

        /// <summary>
        /// The number of items.
        /// </summary>
        public int Count
        {
            get { return items.Count; }
        }

        /// <summary>
        /// The item at the index.
        /// </summary>
        public T this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        /// <summary>
        /// Appends the item.
        /// </summary>
        public void Add(T item)
        {
            items.Add(item);
        }

        /// <summary>
        /// Removes the first occurrence of the item.
        /// </summary>
        public bool Remove(T item)
        {
            return items.Remove(item);
        }

        /// <summary>
        /// Removes the item at the index.
        /// </summary>
        public void RemoveAt(int index)
        {
            items.RemoveAt(index);
        }

        /// <summary>
        /// Removes every item.
        /// </summary>
        public void Clear()
        {
            items.Clear();
        }

        /// <summary>
        /// True when the list holds the item.
        /// </summary>
        public bool Contains(T item)
        {
            return items.Contains(item);
        }

        /// <summary>
        /// Walks the items in order.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        bool ICollection<T>.IsReadOnly
        {
            get { return false; }
        }

        void ICollection<T>.CopyTo(T[] array, int arrayIndex)
        {
            items.CopyTo(array, arrayIndex);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
