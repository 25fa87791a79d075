using System.Collections.Generic;

namespace Common.Utils
{
    /// <summary>
    /// Items under int keys that are also dense indices: Add returns the key, Get(i) walks every
    /// slot from 0 to Count - 1, and a removed item leaves an empty (default) slot that a later
    /// Add reuses.
    /// </summary>
    public class QuickMap<T>
    {
        private readonly List<T> slots = new List<T>();
        private readonly Stack<int> freeKeys = new Stack<int>();

        /// <summary>
        /// The number of slots, empty ones included.
        /// </summary>
        public int Count
        {
            get { return slots.Count; }
        }

        /// <summary>
        /// Stores the item and returns its key.
        /// </summary>
        public int Add(T item)
        {
            if (freeKeys.Count > 0)
            {
                int key = freeKeys.Pop();
                slots[key] = item;
                return key;
            }

            slots.Add(item);
            return slots.Count - 1;
        }

        /// <summary>
        /// The item under the key, or default for an empty slot.
        /// </summary>
        public T Get(int key)
        {
            return slots[key];
        }

        /// <summary>
        /// Empties the slot under the key.
        /// </summary>
        public void Remove(int key)
        {
            slots[key] = default(T);
            freeKeys.Push(key);
        }
    }
}
